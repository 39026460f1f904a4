/*
 * Has the same stored columns and save flow as SingleGame, but uses the TeamGame Parse class and
 * adds IsOpenToUserTeam to decide whether a user's team may take a place. Both constructors and
 * FillParseObject mirror the same ten columns, and empty slots are left unset so the open-game
 * query can find them. PostSaveLogicSetup copies saved ids back into the slots. The column names
 * equal SingleGame's, so only CLASS separates the two kinds of record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Parse;

public class TeamGame : LogicObject
{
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
	/// Compares ObjectId values, so a User rebuilt from query data still matches the local user.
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
	
	/// <summary>
	/// True while any of the three slots is empty; it says nothing about which teams hold the
	/// filled ones.
	/// </summary>
	public bool HasEmptyUserGameState() {
		return (userGameState01 == null || userGameState02 == null|| userGameState03 == null);
	}

	/// <summary>
	/// True when the user may join: an empty game, or every filled slot's team differs from the
	/// user's. A full game always returns false. Slots are assumed to fill in order 01, 02, 03.
	/// </summary>
	public bool IsOpenToUserTeam (User user){
		if (userGameState01 == null) {
			return true;
		}
		if (userGameState02 == null) {
			if(userGameState01.user.teamSelected != user.teamSelected){
				return true;
			}
		}
		if (userGameState03 == null) {
			if (userGameState01.user.teamSelected != user.teamSelected 
			    && userGameState02.user.teamSelected != user.teamSelected) {
				return true;
			}
		}
		return false;
	}
	
	public TeamGame (ParseObject parseObject){
		this.CLASS = "TeamGame";
		
		this.idOfWinners = new List<string>();
		
		this.objectID = parseObject.ObjectId;
		// Slot 01 is read without a presence check, so a stored team game is expected to have its
		// first player.
		this.userGameState01 = new UserGameState(parseObject.Get<ParseObject> (TeamGame.USER_GAME_STATE_01));

		// A slot counts as filled only if its key is present, its value is non-null and its
		// ObjectId is non-empty; a slot that fails any test becomes null.
		if (parseObject.ContainsKey (TeamGame.USER_GAME_STATE_02) 
		    && parseObject.Get <ParseObject> (TeamGame.USER_GAME_STATE_02) != null
		    && parseObject.Get <ParseObject> (TeamGame.USER_GAME_STATE_02).ObjectId != string.Empty) {
			this.userGameState02 = new UserGameState(parseObject.Get<ParseObject> (TeamGame.USER_GAME_STATE_02));
			Debug.Log ("-" + this.userGameState02.objectID + "-");
		} else {
			this.userGameState02 = null;
		}
		
		if (parseObject.ContainsKey (TeamGame.USER_GAME_STATE_03) 
		    && parseObject.Get<ParseObject> (TeamGame.USER_GAME_STATE_03) != null
		    && parseObject.Get<ParseObject> (TeamGame.USER_GAME_STATE_03).ObjectId != string.Empty) {
			this.userGameState03 = new UserGameState(parseObject.Get<ParseObject> (TeamGame.USER_GAME_STATE_03));
			Debug.Log ("-" + this.userGameState03.objectID + "-");
		} else {
			this.userGameState03 = null;
		}
		
		this.initDate = parseObject.Get<DateTime>(TeamGame.INIT_DATE);
		this.idQuestion01 = parseObject.Get<string>(TeamGame.ID_QUESTION_01);
		this.idQuestion02 = parseObject.Get<string>(TeamGame.ID_QUESTION_02);
		this.idQuestion03 = parseObject.Get<string>(TeamGame.ID_QUESTION_03);
		this.finishGame = parseObject.Get<bool>(TeamGame.FINISH_GAME);
		// The topic column holds the enum's int value, and FillParseObject writes it back the same
		// way.
		this.topic = (Question.TOPIC) parseObject.Get<int>(TeamGame.TOPIC);
		this.idOfWinners = parseObject.Get< IList<string> >(TeamGame.ID_OF_WINNERS);
	}
	
	public TeamGame (UserGameState userGameState){
		this.CLASS = "TeamGame";
		
		// Built without an objectID, so the first Save inserts a new record and PostSaveLogicSetup
		// stores its id.
		this.initDate = DateTime.Now; 
		this.userGameState01 = userGameState;
		this.finishGame = false;
		
		this.idOfWinners = new List<string>();
	}
	
	public override ParseObject FillParseObject (){
		ParseObject newPO = base.FillParseObject ();
		
		// Slot 01 is always written. Null slots 02 and 03 are left out so their columns stay
		// absent for WhereDoesNotExist to match.
		newPO [TeamGame.USER_GAME_STATE_01] = this.userGameState01.FillParseObject ();
		if (this.userGameState02 != null)
			newPO [TeamGame.USER_GAME_STATE_02] = this.userGameState02.FillParseObject ();
		if (this.userGameState03 != null)
			newPO [TeamGame.USER_GAME_STATE_03] = this.userGameState03.FillParseObject ();
		newPO [TeamGame.INIT_DATE] = this.initDate;
		newPO [TeamGame.ID_QUESTION_01] = this.idQuestion01;
		newPO [TeamGame.ID_QUESTION_02] = this.idQuestion02;
		newPO [TeamGame.ID_QUESTION_03] = this.idQuestion03;
		newPO [TeamGame.FINISH_GAME] = this.finishGame;
		newPO [TeamGame.TOPIC] = (int) this.topic; 
		newPO [TeamGame.ID_OF_WINNERS] = this.idOfWinners;
		
		return newPO;
	}
	
	protected override ParseQuery<ParseObject> PrepareQuery (string column, ParseObject po) 
	{
		// Finds team games where the given slot column points to a UserGameState of user po; for
		// example, with USER_GAME_STATE_01 it returns games where that user holds the first slot.
		// Each slot and its user are included, so the constructor receives full objects.
		ParseQuery<ParseObject> query = ParseObject.GetQuery (this.CLASS);
		ParseQuery<ParseObject> innerQuery = ParseObject.GetQuery(new UserGameState().CLASS);
		innerQuery = innerQuery.WhereEqualTo(UserGameState.USER, po);
		query = query.WhereMatchesQuery(column, innerQuery);
		query = query.Include (TeamGame.USER_GAME_STATE_01);
		query = query.Include (TeamGame.USER_GAME_STATE_01 + "." + UserGameState.USER);
		query = query.Include (TeamGame.USER_GAME_STATE_02);
		query = query.Include (TeamGame.USER_GAME_STATE_02 + "." + UserGameState.USER);
		query = query.Include (TeamGame.USER_GAME_STATE_03);
		query = query.Include (TeamGame.USER_GAME_STATE_03 + "." + UserGameState.USER);
		return query;
	}
	
	protected override ParseQuery<ParseObject> PrepareQuery (string column, int n)
	{
		Debug.Log ("Find teamGame with " + column + " empty");
		// Lists games on topic n whose given slot column was never set. For example,
		// Read(USER_GAME_STATE_02, (int)topic) finds games still waiting for a second player.
		ParseQuery<ParseObject> query = ParseObject.GetQuery (this.CLASS);
		query = query.WhereEqualTo(TeamGame.TOPIC, n);
		query = query.WhereDoesNotExist (column);
		query = query.Include (TeamGame.USER_GAME_STATE_01);
		query = query.Include (TeamGame.USER_GAME_STATE_01 + "." + UserGameState.USER);
		query = query.Include (TeamGame.USER_GAME_STATE_02);
		query = query.Include (TeamGame.USER_GAME_STATE_02 + "." + UserGameState.USER);
		query = query.Include (TeamGame.USER_GAME_STATE_03);
		query = query.Include (TeamGame.USER_GAME_STATE_03 + "." + UserGameState.USER);
		return query;
	}
	
	protected override void PostSaveLogicSetup (ParseObject po)
	{
		this.objectID = po.ObjectId;
		
		// po is the object FillParseObject built, so each present slot key matches a non-null slot
		// field, which then receives the id Parse assigned.
		if (po.ContainsKey (TeamGame.USER_GAME_STATE_01)) {
			Debug.Log ("Contiene jugada 1");
			this.userGameState01.objectID = po.Get<ParseObject> (TeamGame.USER_GAME_STATE_01).ObjectId;
		}
		if (po.ContainsKey (TeamGame.USER_GAME_STATE_02)) {
			Debug.Log ("Contiene jugada 2");
			this.userGameState02.objectID = po.Get<ParseObject> (TeamGame.USER_GAME_STATE_02).ObjectId;
		}
		if (po.ContainsKey (TeamGame.USER_GAME_STATE_03)) {
			Debug.Log ("Contiene jugada 1");
			this.userGameState03.objectID = po.Get<ParseObject> (TeamGame.USER_GAME_STATE_03).ObjectId;
		}
	}
}
