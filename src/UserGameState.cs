/*
 * Records one player's progress in a game: whether each of three questions was answered correctly
 * and how long it took, whether the player finished, and whether they reviewed. An instance is
 * built from a fetched object, built for a new player, or built empty only to read CLASS for
 * queries. Game classes nest these objects in their slots. The team column is read and written
 * only when GameManager.GameType is TEAM_GAME.
 */
using UnityEngine;
using Parse;

public class UserGameState : LogicObject
{
	public static readonly string USER = "user";
	public static readonly string FINISH_USER = "finish_user";
	public static readonly string QUESTION_01_CORRECT = "question_01_correct";
	public static readonly string QUESTION_02_CORRECT = "question_02_correct";
	public static readonly string QUESTION_03_CORRECT = "question_03_correct";
	public static readonly string QUESTION_01_TIME = "question_01_time";
	public static readonly string QUESTION_02_TIME = "question_02_time";
	public static readonly string QUESTION_03_TIME = "question_03_time";
	public static readonly string TEAM_SELECTED = "team_selected";
	public static readonly string REVIEW_BY_USER = "review_by_user";
	
	public User user;
	public bool finishUser;
	public bool question01Correct;
	public bool question02Correct;
	public bool question03Correct;
	public int question01Time;
	public int question02Time;
	public int question03Time;
	public string teamSelected;
	public bool reviewByUser;

	public UserGameState (ParseObject parseObject){
		this.CLASS = "UserGameState";

		this.objectID = parseObject.ObjectId;
		if (parseObject.ContainsKey (UserGameState.USER)) {
			// The user pointer exists only if it was written. The game queries include it, so the
			// wrapped User arrives with its fields.
			this.user = new User(parseObject.Get<ParseUser>(UserGameState.USER));
		} else {
			this.user = null;
		}
		this.finishUser = parseObject.Get<bool>(UserGameState.FINISH_USER);
		this.question01Correct = parseObject.Get<bool>(UserGameState.QUESTION_01_CORRECT);
		this.question02Correct = parseObject.Get<bool>(UserGameState.QUESTION_02_CORRECT);
		this.question03Correct = parseObject.Get<bool>(UserGameState.QUESTION_03_CORRECT);

		this.question01Time = parseObject.Get<int>(UserGameState.QUESTION_01_TIME);
		this.question02Time = parseObject.Get<int>(UserGameState.QUESTION_02_TIME);
		this.question03Time = parseObject.Get<int>(UserGameState.QUESTION_03_TIME);

		this.reviewByUser = parseObject.Get<bool> (UserGameState.REVIEW_BY_USER);

		// FillParseObject writes the team column only in team mode, so it is read only in team
		// mode.
		if (GameManager.GameType == GameManager.GAME_TYPE.TEAM_GAME) {
			this.teamSelected = parseObject.Get<string> (UserGameState.TEAM_SELECTED);
		}
	}

	/// <summary>
	/// The game queries use this only to get the Parse class name for their inner query.
	/// </summary>
	public UserGameState () {
		this.CLASS = "UserGameState";
		this.reviewByUser = false;
	}

	public UserGameState (User user) {
		this.CLASS = "UserGameState";
		this.user = user;
		this.finishUser = false;
		this.question01Correct = false;
		this.question02Correct = false;
		this.question03Correct = false;
		this.reviewByUser = false;
		this.question01Time = 0;
		this.question02Time = 0;
		this.question03Time = 0;
		if(GameManager.GameType == GameManager.GAME_TYPE.TEAM_GAME){
			// The team is copied when the state is created, so later changes to the user's team do
			// not alter this state.
			this.teamSelected = user.teamSelected;
		}
	}
	
	public override ParseObject FillParseObject (){
		ParseObject newPO = base.FillParseObject();
		
		// Only the local player's state writes the user column, as a bare id reference; other
		// players' states leave that column out.
		if (this.user.ObjectId == UserManager.LocalUser.ObjectId) {
			newPO [UserGameState.USER] = user.FillEmptyParseUser ();
		}
		newPO [UserGameState.FINISH_USER] = finishUser;
		newPO [UserGameState.QUESTION_01_CORRECT] = question01Correct;
		newPO [UserGameState.QUESTION_02_CORRECT] = question02Correct;
		newPO [UserGameState.QUESTION_03_CORRECT] = question03Correct;
		newPO [UserGameState.QUESTION_01_TIME] = question01Time;
		newPO [UserGameState.QUESTION_02_TIME] = question02Time;
		newPO [UserGameState.QUESTION_03_TIME] = question03Time;
		newPO [UserGameState.REVIEW_BY_USER] = reviewByUser;
		if (GameManager.GameType == GameManager.GAME_TYPE.TEAM_GAME) {
			newPO [UserGameState.TEAM_SELECTED] = teamSelected;
		}
		return newPO;
	}
}
