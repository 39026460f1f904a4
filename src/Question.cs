/// <summary>
/// Builds quiz data from JSONObject arrays read by position. DidYouKnow and Question both turn the
/// first value, a 1-based topic number, into the 0-based TOPIC enum, so 3 becomes TOPIC_03.
/// </summary>
public class DidYouKnow
{
	public Question.TOPIC topic = Question.TOPIC.TOPIC_01;
	public string info;

	public DidYouKnow(JSONObject jsonObject) {

		this.topic 				= (Question.TOPIC)jsonObject[0].n - 1;
		this.info 				= jsonObject[1].str;
	}
}

public class Question
{
	public enum TYPE { NORMAL, IMAGE, TOUCH };
	public enum TOPIC { TOPIC_01, TOPIC_02, TOPIC_03, TOPIC_04, TOPIC_05, TOPIC_06 };

	public string id;
	public TOPIC topic = TOPIC.TOPIC_01;
	public TYPE type = TYPE.NORMAL;
	public string question;
	public string correctAnswer;
	public string errorAnswer01;
	public string errorAnswer02;
	public string errorAnswer03;
	public string errorAnswer04;
	
	//---------------------------------------------------------------------------------
	//-------------------------------------INIT----------------------------------------
	public Question(JSONObject jsonObject, TYPE typeQuestion) {
		// The first two numbers are joined by an underscore; e.g. values 2 and 15 give "2_15".
		this.id 				= jsonObject[0].n + "_" + jsonObject[1].n;
		this.topic 				= (TOPIC)jsonObject[0].n - 1;
		this.type				= typeQuestion;
		this.question 			= jsonObject[2].str;
		this.correctAnswer 		= jsonObject[3].str;
		this.errorAnswer01 		= jsonObject[4].str;
		this.errorAnswer02 		= jsonObject[5].str;
		// NORMAL reads six fields with two wrong answers. IMAGE adds a third wrong answer from
		// index 6, and TOUCH adds a fourth from index 7. Wrong answers that are not read stay
		// null.
		if(type == TYPE.IMAGE || type == TYPE.TOUCH)
			this.errorAnswer03 	= jsonObject[6].str;
		if(type == TYPE.TOUCH)
			this.errorAnswer04 	= jsonObject[7].str;
	}
}
