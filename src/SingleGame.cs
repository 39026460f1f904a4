/*
 * Represents a game stored in the SingleGame Parse class: three UserGameState slots, three
 * question ids, a topic, a start time, a finished flag and a list of winner ids. One constructor
 * rebuilds a game from a fetched ParseObject; the other starts a new game with its creator in slot
 * 01. FillParseObject writes the slots as nested objects and leaves empty slots out, which the
 * open-game query relies on. PostSaveLogicSetup copies the saved ids back into the slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Parse;

public class SingleGame : LogicObject
{
	/// <summary>
	/// These Parse column names are shared by the constructor, FillParseObject and both queries, so
	/// changing one changes the stored schema.
	/// </summary>
	public static readonly string USER_GAME_STATE_01 = "user_game_state_01";
	public static readonly string USER_GAME_STATE_02 = "user_game_state_02";
	public static readonly string USER_GAME_STATE_03 = "user_game_state_03";
	public static readonly string INIT_DATE = "init_date";
	public static readonly string ID_QUESTION_01 = "id_question_01";
	public static readonly string ID_QUESTION_02 = "id_question_02";
	public static readonly string ID_QUESTION_03 = "id_question_03";
	public static readonly string FINISH_GAME = "finish_game";
	public static readonly string TOPIC = "topic";
	public static readonly string ID_OF_WINNERS = "id_of_winners";

	public UserGameState userGameState01;
	public UserGameState userGameState02;
	public UserGameState userGameState03;
	public DateTime initDate;
	public string idQuestion01;
	public string idQuestion02;
	public string idQuestion03;
	public bool finishGame;
	public Question.TOPIC topic;
	public IList<string> idOfWinners;
	
	/// <summary>
	/// Matches by ObjectId rather than by reference, so a User rebuilt from query data still
	/// matches the local user.
	/// </summary>
	public bool IsUserInGame(User user) {
		Debug.Log ("Preguntan por " + user.ObjectId);
		bool isUserInGame = false;

		if (userGameState01 != null && userGameState01.user.ObjectId == user.ObjectId) {
			isUserInGame = true;
		} else if (userGameState02 != null && userGameState02.user.ObjectId == user.ObjectId) {
			isUserInGame = true;
		} else if (userGameState03 != null && userGameState03.user.ObjectId == user.ObjectId) {
			isUserInGame = true;
		}

		return isUserInGame;
	}

	public bool HasEmptyUserGameState() {
		return (userGameState01 == null || userGameState02 == null|| userGameState03 == null);
	}
	
	public SingleGame (ParseObject parseObject){
		this.CLASS = "SingleGame";

		this.idOfWinners = new List<string>();

		this.objectID = parseObject.ObjectId;
		// Slot 01 is read without a presence check, so a stored game is expected to always have
		// its first player.
		this.userGameState01 = new UserGameState(parseObject.Get<ParseObject> (SingleGame.USER_GAME_STATE_01));

		// A slot counts as filled only when its key is present, it holds an object, and that
		// object's ObjectId is not empty. Otherwise the slot becomes null, so
		// HasEmptyUserGameState reports a free place.
		if (parseObject.ContainsKey (SingleGame.USER_GAME_STATE_02) 
				&& parseObject.Get <ParseObject> (SingleGame.USER_GAME_STATE_02) != null
				&& parseObject.Get <ParseObject> (SingleGame.USER_GAME_STATE_02).ObjectId != string.Empty) {
			this.userGameState02 = new UserGameState(parseObject.Get<ParseObject> (SingleGame.USER_GAME_STATE_02));
		} else {
			this.userGameState02 = null;
		}

		if (parseObject.ContainsKey (SingleGame.USER_GAME_STATE_03) 
				&& parseObject.Get<ParseObject> (SingleGame.USER_GAME_STATE_03) != null
				&& parseObject.Get<ParseObject> (SingleGame.USER_GAME_STATE_03).ObjectId != string.Empty) {
			this.userGameState03 = new UserGameState(parseObject.Get<ParseObject> (SingleGame.USER_GAME_STATE_03));
		} else {
			this.userGameState03 = null;
		}

		this.initDate = parseObject.Get<DateTime>(SingleGame.INIT_DATE);
		this.idQuestion01 = parseObject.Get<string>(SingleGame.ID_QUESTION_01);
		this.idQuestion02 = parseObject.Get<string>(SingleGame.ID_QUESTION_02);
		this.idQuestion03 = parseObject.Get<string>(SingleGame.ID_QUESTION_03);
		this.finishGame = parseObject.Get<bool>(SingleGame.FINISH_GAME);
		// Topic is stored as an int and cast back to the enum. FillParseObject writes (int)topic,
		// so the two conversions must stay in step.
		this.topic = (Question.TOPIC) parseObject.Get<int>(SingleGame.TOPIC);
		this.idOfWinners = parseObject.Get< IList<string> >(SingleGame.ID_OF_WINNERS);
	}
	
	public SingleGame (UserGameState userGameState){
		this.CLASS = "SingleGame";

		// No objectID is set here, so the first Save creates the record; the question ids stay
		// null until they are assigned.
		this.initDate = DateTime.Now; 
		this.userGameState01 = userGameState;
		this.finishGame = false;

		this.idOfWinners = new List<string>();
	}
	
	public override ParseObject FillParseObject (){
		ParseObject newPO = base.FillParseObject ();

		newPO [SingleGame.USER_GAME_STATE_01] = this.userGameState01.FillParseObject ();
		// Leaving a null slot out keeps its column absent on a new record, which is exactly what
		// WhereDoesNotExist in PrepareQuery(string, int) matches.
		if(this.userGameState02 != null)
			newPO [SingleGame.USER_GAME_STATE_02] = this.userGameState02.FillParseObject ();
		if(this.userGameState03 != null)
			newPO [SingleGame.USER_GAME_STATE_03] = this.userGameState03.FillParseObject ();
		newPO [SingleGame.INIT_DATE] = this.initDate;
		newPO [SingleGame.ID_QUESTION_01] = this.idQuestion01;
		newPO [SingleGame.ID_QUESTION_02] = this.idQuestion02;
		newPO [SingleGame.ID_QUESTION_03] = this.idQuestion03;
		newPO [SingleGame.FINISH_GAME] = this.finishGame;
		newPO [SingleGame.TOPIC] = (int) this.topic; 
		newPO [SingleGame.ID_OF_WINNERS] = this.idOfWinners;

		return newPO;
	}

	protected override ParseQuery<ParseObject> PrepareQuery (string column, ParseObject po) 
	{
		// Finds games whose slot column points to a UserGameState of the given user; for example,
		// Read(USER_GAME_STATE_02, parseUser) lists games where that user holds slot 02. The
		// includes bring back every slot and its user in the same response, so the ParseObject
		// constructor and IsUserInGame can read user ids.
		ParseQuery<ParseObject> query = ParseObject.GetQuery (this.CLASS);
		ParseQuery<ParseObject> innerQuery = ParseObject.GetQuery(new UserGameState().CLASS);
		innerQuery = innerQuery.WhereEqualTo(UserGameState.USER, po);
		query = query.WhereMatchesQuery(column, innerQuery);
		query = query.Include (SingleGame.USER_GAME_STATE_01);	
		query = query.Include (SingleGame.USER_GAME_STATE_01 + "." + UserGameState.USER);	
		query = query.Include (SingleGame.USER_GAME_STATE_02);
		query = query.Include (SingleGame.USER_GAME_STATE_02 + "." + UserGameState.USER);
		query = query.Include (SingleGame.USER_GAME_STATE_03);
		query = query.Include (SingleGame.USER_GAME_STATE_03 + "." + UserGameState.USER);
		return query;
	}

	protected override ParseQuery<ParseObject> PrepareQuery (string column, int n)
	{
		Debug.Log("Find singleGame with " + column + " empty");
		// Open-game search: games on topic n whose given slot column was never set. For example,
		// Read(USER_GAME_STATE_03, (int)topic) finds games still missing a third player.
		ParseQuery<ParseObject> query = ParseObject.GetQuery (this.CLASS);
		query = query.WhereEqualTo(SingleGame.TOPIC, n);
		query = query.WhereDoesNotExist (column);
		query = query.Include (SingleGame.USER_GAME_STATE_01);	
		query = query.Include (SingleGame.USER_GAME_STATE_01 + "." + UserGameState.USER);	
		query = query.Include (SingleGame.USER_GAME_STATE_02);
		query = query.Include (SingleGame.USER_GAME_STATE_02 + "." + UserGameState.USER);
		query = query.Include (SingleGame.USER_GAME_STATE_03);
		query = query.Include (SingleGame.USER_GAME_STATE_03 + "." + UserGameState.USER);
		return query;
	}
	
	protected override void PostSaveLogicSetup (ParseObject po)
	{
		this.objectID = po.ObjectId;

		// po is the object FillParseObject built in Save, so a slot key is present only when that
		// slot was non-null, and the matching field can take its new id.
		if (po.ContainsKey (SingleGame.USER_GAME_STATE_01)) {
			Debug.Log("Contiene jugada 1");
			this.userGameState01.objectID = po.Get<ParseObject> (SingleGame.USER_GAME_STATE_01).ObjectId;
		}
		if (po.ContainsKey (SingleGame.USER_GAME_STATE_02)) {
			Debug.Log("Contiene jugada 2");
			this.userGameState02.objectID = po.Get<ParseObject> (SingleGame.USER_GAME_STATE_02).ObjectId;
		}
		if (po.ContainsKey (SingleGame.USER_GAME_STATE_03)) {
			Debug.Log("Contiene jugada 3");
			this.userGameState03.objectID = po.Get<ParseObject> (SingleGame.USER_GAME_STATE_03).ObjectId;
		}
	}
}
