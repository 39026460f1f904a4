/*
 * Loads every question and "did you know" fact for the app language from JSON resources into
 * static lists, then serves them to GameManager by topic. InitQuestions must run first, since the
 * other methods read these lists. A new game draws one random question of each type (NORMAL,
 * IMAGE, TOUCH) in the chosen topic. A saved single or team game is rebuilt by finding its stored
 * question ids within its topic. All lookups filter against the shared topicSelected field.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestionManager {

	#region read properties
	/// <summary>
	/// The path constants are joined with the app language to build Resources paths. The TYPE
	/// constants serve both as file names and as the keys LoadQuestions maps to Question.TYPE.
	/// </summary>
	public static readonly string PATH = "Questions/";
	public static readonly string DID_YOU_KNOW_PATH = "DidYouKnow/";
	public static readonly string DID_YOU_KNOW_FILE = "DidYouKnow";
	public static readonly string TYPE_01 = "TYPE_01";
	public static readonly string TYPE_02 = "TYPE_02";
	public static readonly string TYPE_03 = "TYPE_03";

	public static Question.TOPIC TopicSelected { get { return topicSelected; } }
	#endregion

	/// <summary>
	/// GetQuestionsOfTopic filters against this field, so every caller sets it before doing a
	/// lookup.
	/// </summary>
	private static Question.TOPIC topicSelected;
	/// <summary>
	/// Each list holds questions of one type across all topics; they stay null until InitQuestions
	/// runs.
	/// </summary>
	private static List<Question> questionsType01;
	private static List<Question> questionsType02;
	private static List<Question> questionsType03;
	private static List<DidYouKnow> didYouKnows;

	#region public methods
	/// <summary>
	/// Inits the questions.
	/// </summary>
	public static void InitQuestions() {
		// Recreating the lists before loading means a second InitQuestions call replaces earlier
		// content instead of appending to it.
		questionsType01 = new List<Question>();
		questionsType02 = new List<Question>();
		questionsType03 = new List<Question>();
		didYouKnows = new List<DidYouKnow>();
		LoadQuestions(TYPE_01, ref questionsType01);
		LoadQuestions(TYPE_02, ref questionsType02);
		LoadQuestions(TYPE_03, ref questionsType03);
		LoadDidYouKnow();
		Debug.Log("All questions loaded");
	}

	public static void SelectRandomTopic() {
		// The integer Range excludes its upper bound, so this picks one of the six TOPIC values
		// (0 to 5).
		int index = UnityEngine.Random.Range(0,6);
		topicSelected = (Question.TOPIC)index;
		SelectQuestionsForGame();
	}

	public static void SelectTopic(int n) {
		topicSelected = (Question.TOPIC)n;
		SelectQuestionsForGame();
	}

	/// <summary>
	/// Topic is set first so the per-type filtering matches the saved game. Each type is then
	/// scanned, and the first question with the stored id goes to GameManager, in NORMAL, IMAGE,
	/// TOUCH order. An id with no match leaves that slot without a SetQuestion call.
	/// </summary>
	public static void UpdateQuestionsToGame(SingleGame singleGame) {
		topicSelected = singleGame.topic;
		List<Question> tmpQuestions;

		tmpQuestions = GetQuestionsOfTopic(Question.TYPE.NORMAL, questionsType01);
		bool find = false;

		for(int i = 0; i < tmpQuestions.Count && !find; i++) {
			if(tmpQuestions[i].id == singleGame.idQuestion01) {
				GameManager.SetQuestion(tmpQuestions[i]);
				find = true;
			}
		}

		tmpQuestions = GetQuestionsOfTopic(Question.TYPE.IMAGE, questionsType02);
		find = false;
		
		for(int i = 0; i < tmpQuestions.Count && !find; i++) {
			if(tmpQuestions[i].id == singleGame.idQuestion02) {
				GameManager.SetQuestion(tmpQuestions[i]);
				find = true;
			}
		}

		tmpQuestions = GetQuestionsOfTopic(Question.TYPE.TOUCH, questionsType03);
		find = false;
		
		for(int i = 0; i < tmpQuestions.Count && !find; i++) {
			if(tmpQuestions[i].id == singleGame.idQuestion03) {
				GameManager.SetQuestion(tmpQuestions[i]);
				find = true;
			}
		}
	}

	/// <summary>
	/// Filters by the topic argument, not topicSelected. At least one fact of that topic must
	/// exist: Range(0,0) yields 0, and indexing the empty list throws.
	/// </summary>
	public static string GetRandomDidYouKnow(Question.TOPIC topic) {
		List<DidYouKnow> listTmp = new List<DidYouKnow>();

		foreach(DidYouKnow tmpDidYouKnow in didYouKnows) {
			if(tmpDidYouKnow.topic == topic) {
				listTmp.Add(tmpDidYouKnow);
			}
		}

		int index = UnityEngine.Random.Range(0,listTmp.Count);
		return listTmp[index].info;
	}

	/// <summary>
	/// Same lookup as UpdateQuestionsToGame, driven by the team game's topic and ids.
	/// </summary>
	public static void UpdateQuestionsToTeamGame(TeamGame teamGame) {
		topicSelected = teamGame.topic;
		List<Question> tmpQuestions;
		
		tmpQuestions = GetQuestionsOfTopic(Question.TYPE.NORMAL, questionsType01);
		bool find = false;
		
		for(int i = 0; i < tmpQuestions.Count && !find; i++) {
			if(tmpQuestions[i].id == teamGame.idQuestion01) {
				GameManager.SetQuestion(tmpQuestions[i]);
				find = true;
			}
		}
		
		tmpQuestions = GetQuestionsOfTopic(Question.TYPE.IMAGE, questionsType02);
		find = false;
		
		for(int i = 0; i < tmpQuestions.Count && !find; i++) {
			if(tmpQuestions[i].id == teamGame.idQuestion02) {
				GameManager.SetQuestion(tmpQuestions[i]);
				find = true;
			}
		}
		
		tmpQuestions = GetQuestionsOfTopic(Question.TYPE.TOUCH, questionsType03);
		find = false;
		
		for(int i = 0; i < tmpQuestions.Count && !find; i++) {
			if(tmpQuestions[i].id == teamGame.idQuestion03) {
				GameManager.SetQuestion(tmpQuestions[i]);
				find = true;
			}
		}
	}
	#endregion

	#region private methods
	/// <summary>
	/// Loads the questions.
	/// </summary>
	/// <param name="type">Question type.</param>
	/// <param name="listQuestion">List question.</param>
	private static void LoadQuestions(string type, ref List<Question> listQuestion) {
		//Load file Json
		string path = PATH + LocalizationApp.languageApp.ToString() + "/" + type;
		// The path has the form Questions/<language>/TYPE_0n, giving one file per language and
		// question type.
		string dataAsJson = Resources.Load(path).ToString();
		JSONObject jsonData = new JSONObject(dataAsJson, -2, false, false);
		
		//Load definicio from JSONObject and put to object question.
		for(int i = 0; i < jsonData.list.Count; i++) {
			// Each JSON array element becomes one Question whose TYPE comes from the file it was
			// read from. InitQuestions passes only the three constants.
			Question question = null;
			if(type == TYPE_01) {
				question = new Question(jsonData.list[i],Question.TYPE.NORMAL);
			} else if (type == TYPE_02) {
				question = new Question(jsonData.list[i],Question.TYPE.IMAGE);
			} else if(type == TYPE_03) {
				question = new Question(jsonData.list[i],Question.TYPE.TOUCH);
			}

			listQuestion.Add(question);
		}
	}

	private static void LoadDidYouKnow() {
		//Load file Json
		string path = DID_YOU_KNOW_PATH + LocalizationApp.languageApp.ToString() + "/" + DID_YOU_KNOW_FILE;
		// Facts of all topics go into one list; GetRandomDidYouKnow does the topic filtering.
		string dataAsJson = Resources.Load(path).ToString();
		JSONObject jsonData = new JSONObject(dataAsJson, -2, false, false);
		
		//Load definicio from JSONObject and put to object DidYouKnow.
		for(int i = 0; i < jsonData.list.Count; i++) {
			DidYouKnow didYouKnow = new DidYouKnow(jsonData.list[i]);
			didYouKnows.Add(didYouKnow);
		}
	}

	/// <summary>
	/// A game record for the local user is created first, but only for SINGLE_GAME or TEAM_GAME.
	/// Then one random question per type in the selected topic is handed over, NORMAL, IMAGE,
	/// TOUCH. Each filtered list must be non-empty, or indexing it throws.
	/// </summary>
	private static void SelectQuestionsForGame() {
		if(GameManager.GameType == GameManager.GAME_TYPE.SINGLE_GAME) {
			GameManager.CreateNewGame(UserManager.LocalUser, topicSelected);
		} else if(GameManager.GameType == GameManager.GAME_TYPE.TEAM_GAME) {
			GameManager.CreateNewTeamGame(UserManager.LocalUser, topicSelected);
		}

		List<Question> tmpQuestions;

		tmpQuestions = GetQuestionsOfTopic(Question.TYPE.NORMAL, questionsType01);
		int index = UnityEngine.Random.Range(0,tmpQuestions.Count);
		Debug.Log(tmpQuestions.Count + " listquiestions count");
		GameManager.SetQuestion(tmpQuestions[index]);

		tmpQuestions = GetQuestionsOfTopic(Question.TYPE.IMAGE, questionsType02);
		index = UnityEngine.Random.Range(0,tmpQuestions.Count);
		GameManager.SetQuestion(tmpQuestions[index]);

		tmpQuestions = GetQuestionsOfTopic(Question.TYPE.TOUCH, questionsType03);
		index = UnityEngine.Random.Range(0,tmpQuestions.Count);
		GameManager.SetQuestion(tmpQuestions[index]);
	}

	/// <summary>
	/// Returns a fresh list, so callers index it without touching the loaded lists. An empty result
	/// means nothing matches both type and topic.
	/// </summary>
	private static List<Question> GetQuestionsOfTopic(Question.TYPE typeQuestion, List<Question> listQuestion) {
		List<Question> tmpQuestions = new List<Question>();
		
		foreach(Question tmpQuestion in listQuestion) {
			if(tmpQuestion.type == typeQuestion && tmpQuestion.topic == topicSelected) {
				tmpQuestions.Add(tmpQuestion);
			}
		}

		return tmpQuestions;
	}
	#endregion
}
