/**
 *  Estado que muestra una pregunta de imagen correcta/incorrecta.
 * */

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the second question of a game. Four image buttons get one correct and three wrong answers
/// in random order, with a clock against AppGameValues.TIME_QUESTION_TYPE_02. After an answer or a
/// timeout, the state moves to GAME_TOUCH_ANSWER_CORRECT.
/// </summary>
public class GameImageCorrectState : StateApp
{
	#region	Constants
	/// <summary>
	/// Sprite names for the topic icon, chosen in Activate by the Question.TOPIC value with the
	/// same number.
	/// </summary>
	public static readonly string NAME_ICON_TOPIC_01 = "icon_apasionate";
	public static readonly string NAME_ICON_TOPIC_02 = "icon_en_compania";
	public static readonly string NAME_ICON_TOPIC_03 = "icon_que_tomas";
	public static readonly string NAME_ICON_TOPIC_04 = "icon_en_forma";
	public static readonly string NAME_ICON_TOPIC_05 = "icon_resetea";
	public static readonly string NAME_ICON_TOPIC_06 = "icon_diviertete";
	#endregion

	#region	UI References
	public UISprite iconTopic;
	public UILabel labelTopic;
	public UILabel labelQuestion;
	public UILabel labelTime;
	public UISlider sliderTime;
	public GameImageButton[] listGameImageButton;

	#endregion


	#region	Properties
	private Question question;
	/// <summary>
	/// Delay in seconds between an answer or a timeout and the call to NextState.
	/// </summary>
	public float timeToNextState = 3f;
	/// <summary>
	/// Either handler sets this flag to freeze the clock. This keeps the timeout from firing twice.
	/// Activate resets it for the next question.
	/// </summary>
	private bool finishQuestion = false;
	/// <summary>
	/// Seconds spent on this question. It feeds the label, the slider, the speed statistic and
	/// GameManager.ResultSecond.
	/// </summary>
	private float timeQuestion = 0f;

	#endregion

	#region	Unity lifecycle
	
	/// <summary>
	/// The clock advances by Time.fixedDeltaTime on each physics step. The slider shows elapsed
	/// time over the limit: 10 s of a 40 s limit gives 0.25. Going past the limit is handled as a
	/// wrong image.
	/// </summary>
	private void FixedUpdate()
	{
		if(!finishQuestion)
		{
			timeQuestion += Time.fixedDeltaTime;
			
			labelTime.text = Utils.TransformSecondsInTimer(timeQuestion);
			
			sliderTime.value = timeQuestion / AppGameValues.TIME_QUESTION_TYPE_02;
			
			if(timeQuestion > AppGameValues.TIME_QUESTION_TYPE_02)
			{
				OnFailImageButtonAction();
			}
		}
	}

	#endregion
	
	#region Public API
	public override void InitState()
	{
		
	}
	
	public override void Activate()
	{
		//Establecemos el topic de pregunta
		labelTopic.text = LocalizationApp.TextApp(QuestionManager.TopicSelected.ToString());
		// If the topic matches none of the six cases, the icon keeps whatever sprite it showed
		// before.
		if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_01)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_01;
		}
		else if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_02)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_02;
		}
		else if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_03)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_03;
		}
		else if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_04)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_04;
		}
		else if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_05)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_05;
		}
		else if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_06)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_06;
		}	

		//Asociamos los datos de la pregunta
		question = GameManager.Question02;
		Debug.Log("Texto de pregunta: " + question.question);
		labelQuestion.text = question.question;

		//Generamos un indice para cada boton para elegir aleatoriamente las respuestas correctas e incorrectas
		List<int> indexList = new List<int>();
		// Four slots, one per button. Each pick removes the chosen slot, so no button gets two
		// answers. Random.Range(0, Count) never returns Count. For slots [0,1,2,3], picks of 3, 0,
		// 1, 0 give the correct image to button 3, errorAnswer01 to button 0, errorAnswer02 to
		// button 2 and errorAnswer03 to button 1. The array must hold at least four buttons.
		indexList.Add(0);
		indexList.Add(1);
		indexList.Add(2);
		indexList.Add(3);

		int index = Random.Range(0, indexList.Count);
		listGameImageButton[indexList[index]].InitImageButton(OnCorrectImageButtonAction, question.correctAnswer, true);
		indexList.RemoveAt(index);
		
		index = Random.Range(0, indexList.Count);
		listGameImageButton[indexList[index]].InitImageButton(OnFailImageButtonAction, question.errorAnswer01, false);
		indexList.RemoveAt(index);
		
		index = Random.Range(0, indexList.Count);
		listGameImageButton[indexList[index]].InitImageButton(OnFailImageButtonAction, question.errorAnswer02, false);
		indexList.RemoveAt(index);

		index = Random.Range(0, indexList.Count);
		listGameImageButton[indexList[index]].InitImageButton(OnFailImageButtonAction, question.errorAnswer03, false);
		indexList.RemoveAt(index);

		// The clock restarts only after every button is set up. FixedUpdate resumes counting from
		// zero.
		timeQuestion = 0f;
		finishQuestion = false;
	}
	
	public override void Desactivate()
	{
		
	}
	#endregion		

		#region Local
	private void NextState()
	{
		// Reached only through Invoke with the method's name as a string. The name and this string
		// must stay in step.
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.GAME_TOUCH_ANSWER_CORRECT, string.Empty);
	}

	public void OnCorrectImageButtonAction()
	{
		Debug.Log("Pulso correcta");
		// The total rises before the correct count, so the percentage is computed over a total
		// that includes this answer. Time is stored as truncated milliseconds: 1.9996 s becomes
		// 1999.
		UserStatisticsManager.IncrementTotalAnswer();
		UserStatisticsManager.IncrementTotalAnswerCorrect();
		UserStatisticsManager.NewBestSpeedAnswer((int)(timeQuestion * 1000));
		GameManager.ResultSecond(timeQuestion, true);

		bool correctAnswerSelected = true;
		// Each button's ImageAction receives the bool returned by the previous button, starting
		// from true. Its result is not used after the loop.
		for(int i = 0; i < listGameImageButton.Length; i++)
		{
			correctAnswerSelected = listGameImageButton[i].ImageAction(true, correctAnswerSelected);
		}
		
		finishQuestion = true;
		
		Invoke("NextState", timeToNextState);
	}
	
	/// <summary>
	/// Shared by the three wrong buttons and the timeout. Only the answer total grows, which lowers
	/// the correct percentage.
	/// </summary>
	public void OnFailImageButtonAction()
	{
		Debug.Log("Pulso incorrecta");
		UserStatisticsManager.IncrementTotalAnswer();
		GameManager.ResultSecond(timeQuestion, false);

		bool correctAnswerSelected = true;
		for(int i = 0; i < listGameImageButton.Length; i++)
		{
			correctAnswerSelected = listGameImageButton[i].ImageAction(false, correctAnswerSelected);
		}
		
		// The clock is frozen before the delayed transition is scheduled. FixedUpdate then stops
		// checking the limit.
		finishQuestion = true;
		
		Invoke("NextState", timeToNextState);
	}
	#endregion	
}
