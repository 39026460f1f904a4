/**
 * Clase de estadisticas de los usuarios.
 */

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Parse;

/// <summary>
/// Per-user game statistics stored as one Parse object of class UserStatistics. The constants are
/// its column names.
/// </summary>
public class UserStatistics : LogicObject
{
	#region Keys properties
	public static readonly string TOTAL_ALL_GAMES_WIN = "total_all_games_win";
	public static readonly string TOTAL_SINGLE_GAMES_WIN = "total_single_games_win";
	public static readonly string TOTAL_TEAM_GAMES_WIN = "total_team_games_win";
	public static readonly string TOPICS_GAME_WIN = "topics_game_win";
	public static readonly string TOTAL_ANSWERS = "total_answers";
	public static readonly string TOTAL_ANSWERS_CORRECT = "total_answers_correct";
	public static readonly string BEST_SPEED_ANSWER = "best_speed_answer";
	public static readonly string USER = "user";
	public static readonly string PERCENTAGE_CORRECT = "percentage_correct";

	/// <summary>
	/// Selectors for the ranking order that PrepareQuery(string) recognises. Any other string gives
	/// an unordered query.
	/// </summary>
	public static readonly string ORDER_BY_GAME = "order_by_game";
	public static readonly string ORDER_BY_CORRECT = "order_by_correct";
	public static readonly string ORDER_BY_SPEED = "order_by_speed";
	#endregion

	#region Properties
	public User user = null;
	public int totalAllGamesWin = 0;
	public int totalSingleGamesWin = 0;
	public int totalTeamGamesWin = 0;
	public IList<string> topicsGameWin = null;
	public int totalAnswers = 0;
	public int totalAnswersCorrect = 0;
	public float percentageCorrect = 0f;
	/// <summary>
	/// Fastest correct answer in milliseconds; lower is better.
	/// </summary>
	public int bestSpeedAnswer;
	#endregion

	#region Constructor
	/// <summary>
	/// Empty instance used only to build queries, as in ReadRankingGame.
	/// </summary>
	public UserStatistics()
	{
		CLASS = "UserStatistics";
	}

	/// <summary>
	/// Copies every column from a fetched Parse object. It wraps the linked user record, which
	/// ranking queries fetch along with each row through Include(USER).
	/// </summary>
	public UserStatistics(ParseObject parseObject)
	{
		CLASS 					= "UserStatistics";

		objectID                = parseObject.ObjectId;

		user = new User(parseObject.Get<ParseUser>(USER));
		totalAllGamesWin = parseObject.Get<int>(TOTAL_ALL_GAMES_WIN);
		totalSingleGamesWin = parseObject.Get<int>(TOTAL_SINGLE_GAMES_WIN);
		totalTeamGamesWin = parseObject.Get<int>(TOTAL_TEAM_GAMES_WIN);
		topicsGameWin = parseObject.Get<IList<string>>(TOPICS_GAME_WIN);
		totalAnswers = parseObject.Get<int>(TOTAL_ANSWERS);
		totalAnswersCorrect = parseObject.Get<int>(TOTAL_ANSWERS_CORRECT);
		percentageCorrect = parseObject.Get<float>(PERCENTAGE_CORRECT);
		bestSpeedAnswer = parseObject.Get<int>(BEST_SPEED_ANSWER);
	}

	/// <summary>
	/// Fresh statistics for a new user. bestSpeedAnswer starts at int.MaxValue, so the first real
	/// answer time is always lower and replaces it.
	/// </summary>
	public UserStatistics(User user)
	{
		CLASS = "UserStatistics";

		this.user = user;

		this.totalAllGamesWin = 0;
		this.totalSingleGamesWin = 0;
		this.totalTeamGamesWin = 0;
		this.topicsGameWin = new List<string>();
		this.totalAnswers = 0;
		this.totalAnswersCorrect = 0;
		this.percentageCorrect = 0f;
		this.bestSpeedAnswer = int.MaxValue;
	}
	#endregion

	#region Public API
	public override ParseObject FillParseObject()
	{
		ParseObject po = base.FillParseObject();

		// The user link is written only when these statistics belong to the local user. Saving
		// another player's statistics leaves that column out.
		if(user.ObjectId == UserManager.LocalUser.ObjectId)
			po[USER] = user.FillEmptyParseUser();

		po[TOTAL_ALL_GAMES_WIN] = this.totalAllGamesWin;
		po[TOTAL_SINGLE_GAMES_WIN] = this.totalSingleGamesWin;
		po[TOTAL_TEAM_GAMES_WIN] = this.totalTeamGamesWin;
		po[TOPICS_GAME_WIN] = this.topicsGameWin;
		po[TOTAL_ANSWERS] = this.totalAnswers;
		po[TOTAL_ANSWERS_CORRECT] = this.totalAnswersCorrect;
		po[PERCENTAGE_CORRECT] = this.percentageCorrect;
		po[BEST_SPEED_ANSWER] = this.bestSpeedAnswer;

		return po;
	}
	#endregion

	#region Protected API
	protected override ParseQuery<ParseObject> PrepareQuery()
	{
		ParseQuery<ParseObject> pq = ParseObject.GetQuery(CLASS);

		return pq;
	}

	/// <summary>
	/// Wins and correct percentage sort high to low. Speed sorts low to high because a smaller
	/// millisecond count is better. Each ranked query includes the linked user so names can be
	/// shown with the rows.
	/// </summary>
	protected override ParseQuery<ParseObject> PrepareQuery(string column)
	{
		ParseQuery<ParseObject> pq = ParseObject.GetQuery(CLASS);

		if(column == ORDER_BY_GAME)
		{	
			Debug.Log("1.-");
			pq = pq.OrderByDescending(TOTAL_ALL_GAMES_WIN);
			pq = pq.Include(USER);
		
			return pq;
		}
		else if(column == ORDER_BY_CORRECT)
		{
			Debug.Log("2.-");
			pq = pq.OrderByDescending(PERCENTAGE_CORRECT);
			
			pq = pq.Include(USER);
			
			return pq;
		}else if(column == ORDER_BY_SPEED)
		{
			Debug.Log("3.-");
			pq = pq.OrderBy(BEST_SPEED_ANSWER);
			
			pq = pq.Include(USER);
			
			return pq;
		}

		return pq;
	}

	/// <summary>
	/// Filters the class to rows whose column equals the given object. LoadUserStatistics uses this
	/// with the USER column and the user's record.
	/// </summary>
	protected override ParseQuery<ParseObject> PrepareQuery(string column, ParseObject po)
	{
		ParseQuery<ParseObject> pq = ParseObject.GetQuery(CLASS);
	
		pq = pq.WhereEqualTo(column, po);

		return pq;
	}
	#endregion
}

public class UserStatisticsManager 
{
	#region Events statics
	/// <summary>
	/// Each event starts with an empty delegate, so raising it never hits a null delegate even with
	/// no subscribers.
	/// </summary>
	public static event System.Action onCreateSuccessEvent = delegate {} ;
	public static event System.Action onCreateFailEvent = delegate {} ;
	public static event System.Action onUpdateSuccessEvent = delegate {} ;
	public static event System.Action onUpdateFailEvent = delegate {} ;
	public static event System.Action<IEnumerable<ParseObject>> onLoadSuccessEvent = delegate {} ;
	public static event System.Action onLoadFailEvent = delegate {} ;
	#endregion
	
	#region Properties static
	/// <summary>
	/// Statistics of the local user, shared by every static method below. Methods that change it
	/// log a warning and do nothing while it is null.
	/// </summary>
	private static UserStatistics userStatistics = null;

	public static UserStatistics UserStatistics 
	{
		get { return userStatistics; }
		set { userStatistics = value; }
	}
	#endregion

	#region Public API static
	
	/// <summary>
	/// Replaces any cached statistics with zeroed ones for the user and saves them. The create
	/// events are forwarded to the save callbacks.
	/// </summary>
	public static void CreateNewUserStatistics(User user)
	{
		userStatistics = new UserStatistics(user);
		
		// Handlers are added on every call; each save clears them once it ends.
		userStatistics.onSaveSuccess += onCreateSuccessEvent;
		userStatistics.onSaveFail += onCreateFailEvent;
	
		userStatistics.Save();
	}

	public static void LoadUserStatistics(User user, System.Action<IEnumerable<ParseObject>> action)
	{	
		Debug.Log("entro en loadUserStatistics con user: " + user.ObjectId);
		// An existing cached object is reused, even if it was built for a different user than the
		// one passed in.
		if(userStatistics == null)
			userStatistics = new UserStatistics(user);
		
		// Both callbacks are attached only when an action is given. Without one, the read still
		// runs but nothing here hears its result.
		if(action != null)
		{
			userStatistics.onReadSuccess += action;

			userStatistics.onReadFail += onLoadFailEvent;
		}

		userStatistics.Read(UserStatistics.USER, user.FillParseUser());

	}	

	/// <summary>
	/// Keeps the minimum. Against a stored 2345, a new 1800 replaces it, while 3000 leaves it
	/// unchanged.
	/// </summary>
	public static void NewBestSpeedAnswer(int bestTime)
	{
		if(userStatistics == null)
		{
			Debug.LogWarning("Error: UserStatistics null");
			
			return;
		}
		
		if(userStatistics.bestSpeedAnswer > bestTime)
			userStatistics.bestSpeedAnswer = bestTime;
	}

	/// <summary>
	/// Adds one to either the single or the team count, and always to the overall count. The topic
	/// name is added only once, so the list counts distinct topics won.
	/// </summary>
	public static void AddVictory(bool isSingleGame, Question.TOPIC topic)
	{
		
		if(userStatistics == null)
		{
			Debug.LogWarning("Error: UserStatistics null");
			
			return;
		}
		
		//Aumento en el numero de victorias en los juegos individuales o en grupo
		if(isSingleGame)
		{
			userStatistics.totalSingleGamesWin ++;
		}
		else
		{
			userStatistics.totalTeamGamesWin ++;
		}
		
		userStatistics.totalAllGamesWin ++;
		
		//Introducto en tema en la lista para indicar que ha ganado un juego con dicho tema
		if(!userStatistics.topicsGameWin.Contains(topic.ToString()))
			userStatistics.topicsGameWin.Add(topic.ToString());
	}

	/// <summary>
	/// Recomputes the percentage with the new total. With 3 correct of 4, a fifth answer gives 3/5,
	/// or 60.
	/// </summary>
	public static void IncrementTotalAnswer()
	{
		if(userStatistics == null)
		{
			Debug.LogWarning("Error: UserStatistics null");
			
			return;
		}

		userStatistics.totalAnswers ++;
		userStatistics.percentageCorrect = ((float)userStatistics.totalAnswersCorrect / userStatistics.totalAnswers) * 100f;
	}

	/// <summary>
	/// Meant to follow IncrementTotalAnswer, so the total already counts this answer. With 3 of 4,
	/// a correct fifth answer goes 60 then 4/5, or 80.
	/// </summary>
	public static void IncrementTotalAnswerCorrect()
	{
		if(userStatistics == null)
		{
			Debug.LogWarning("Error: UserStatistics null");
			
			return;
		}
		
		userStatistics.totalAnswersCorrect ++;
		userStatistics.percentageCorrect = ((float)userStatistics.totalAnswersCorrect / userStatistics.totalAnswers) * 100f;
	}

	/// <summary>
	/// Only here and in CreateNewUserStatistics does the cached object reach the server. The
	/// increment methods above change memory only.
	/// </summary>
	public static void UpdateStatistics()
	{	
		if(userStatistics == null)
		{
			Debug.LogWarning("Error: UserStatistics null");
			
			return;
		}
		
		userStatistics.onSaveSuccess += onUpdateSuccessEvent;
		userStatistics.onSaveFail += onUpdateFailEvent;
		
		userStatistics.Save();
	}

	/// <summary>
	/// A throwaway empty instance carries the query. typeOrder should be one of the ORDER_BY keys
	/// to get a sorted ranking.
	/// </summary>
	public static void ReadRankingGame(System.Action<IEnumerable<ParseObject>> action, System.Action actionFail, string typeOrder)
	{	
		UserStatistics us = new UserStatistics();
		
		if(action != null)
		{
			
			us.onReadSuccess += action;
			
		}
		
		if(actionFail != null)
		{
			us.onReadFail += actionFail;
		}
		
		us.Read(typeOrder);
		
	}

	public static void UpdateVictoryOfUserGameStatistic(bool isSingleGame, UserStatistics us, Question.TOPIC topic)
	{
		Debug.Log(us.totalSingleGamesWin + " Singles games win antes");
		Debug.Log(us.totalTeamGamesWin + " teams games win antes");

		// Another player's statistics are changed on the passed object and saved directly. A
		// failed save triggers one more save.
		if(us.user.ObjectId != UserManager.LocalUser.ObjectId)
		{

			//Aumento en el numero de victorias en los juegos individuales o en grupo
			if(isSingleGame)
			{
				us.totalSingleGamesWin ++;
			}
			else
			{
				us.totalTeamGamesWin ++;
			}
			
			us.totalAllGamesWin ++;
			
			//Introducto en tema en la lista para indicar que ha ganado un juego con dicho tema
			if(!us.topicsGameWin.Contains(topic.ToString()))
				us.topicsGameWin.Add(topic.ToString());

			Debug.Log("Entro en update stats: " + us.objectID);

			us.onSaveSuccess += onUpdateSuccessEvent;
			us.onSaveFail += delegate {
				us.Save();
				
				Debug.Log(us.totalSingleGamesWin + " Singles games win despues");
				Debug.Log(us.totalTeamGamesWin + " teams games win despues");
			};
			
			us.Save();
			Debug.Log(us.totalSingleGamesWin + " Singles games win despues");
			Debug.Log(us.totalTeamGamesWin + " teams games win despues");
		}
		else
		{
			//Aumento en el numero de victorias en los juegos individuales o en grupo
			if(isSingleGame)
			{
				UserStatistics.totalSingleGamesWin ++;
			}
			else
			{
				UserStatistics.totalTeamGamesWin ++;
			}
			
			UserStatistics.totalAllGamesWin ++;
			
			//Introducto en tema en la lista para indicar que ha ganado un juego con dicho tema
			if(!UserStatistics.topicsGameWin.Contains(topic.ToString()))
				UserStatistics.topicsGameWin.Add(topic.ToString());

			UpdateStatistics();
		}

		Debug.Log("ENTRO EN COMPARE ACHIEVEMENTS con player = " + us.user.ObjectId);
		// The check compares against the local user again to pick which statistics and achievement
		// list to evaluate: the cached ones for the local player, or us with the list kept for
		// other players.
		if(UserManager.LocalUser.ObjectId == us.user.ObjectId)
		{
			Debug.Log(UserAchievementManager.ListUserAchievements.Count);
			SetAchievements(UserStatistics, UserAchievementManager.ListUserAchievements);
		}
		else
		{
			Debug.Log(UserAchievementManager.ListOUsersAchievementsNoLocal.Count);
			SetAchievements(us, UserAchievementManager.ListOUsersAchievementsNoLocal);
		}
	}

	private static bool firstNoLocalForAchievements = true;

	/// <summary>
	/// Grades three achievements from the statistics. Single and team wins give bronze for 1–2,
	/// silver for 3–8 and gold for 9 or more. Distinct topics give bronze for 1–2, silver for 3–5
	/// and gold for 6 or more.
	/// </summary>
	public static void SetAchievements(UserStatistics us, List<UserAchievement> listAchievements)
	{
		if(us.totalSingleGamesWin > 0)
		{
			bool existAchievement = false;
			foreach(UserAchievement ua in listAchievements)
			{
				if(ua.typeAchievement == UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME && us.user.ObjectId == ua.userId)
				{
					existAchievement = true;
					// An achievement is saved only when its level changes. seeByUser is then
					// cleared so the new level counts as unseen. A failed save is retried once.
					if(us.totalSingleGamesWin >= 9 && ua.levelAchievement != UserAchievement.ACHIEVEMENT_LEVEL.GOLD)
					{
						ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.GOLD;
						ua.seeByUser = false;
						ua.onSaveSuccess += OnSuccessAchievement;
						ua.onSaveFail += delegate {
							ua.Save();
						};
						ua.Save();
					}
					else if(us.totalSingleGamesWin >= 3 && us.totalSingleGamesWin < 9 && ua.levelAchievement != UserAchievement.ACHIEVEMENT_LEVEL.SILVER)
					{
						ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.SILVER;
						ua.seeByUser = false;
						ua.onSaveSuccess += OnSuccessAchievement;
						ua.onSaveFail += delegate {
							ua.Save();
						};
						ua.Save();
					}
					else if(us.totalSingleGamesWin >= 1 && us.totalSingleGamesWin < 3 && ua.levelAchievement != UserAchievement.ACHIEVEMENT_LEVEL.BRONZE)
					{
						ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.BRONZE;
						ua.seeByUser = false;
						ua.onSaveSuccess += OnSuccessAchievement;
						ua.onSaveFail += delegate {
							ua.Save();
						};
						ua.Save();
					}
				}
			}
			
			// A missing achievement is always created at bronze, whatever the count. A player with
			// 4 wins and no record gets bronze now and reaches silver on the next call that finds
			// the record.
			if(!existAchievement)
			{
				UserAchievement ua = new UserAchievement(us.user);
				ua.typeAchievement = UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME;
				ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.BRONZE;
				ua.seeByUser = false;
				ua.onSaveSuccess += OnSuccessAchievement;
				ua.onSaveFail += delegate {
					ua.Save();
				};
				ua.Save();
			}
		}
		
		if(us.totalTeamGamesWin > 0)
		{
			bool existAchievement = false;
			
			foreach(UserAchievement ua in listAchievements)
			{
				if(ua.typeAchievement == UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME && us.user.ObjectId == ua.userId)
				{
					existAchievement = true;
					if(us.totalTeamGamesWin >= 9 && ua.levelAchievement != UserAchievement.ACHIEVEMENT_LEVEL.GOLD)
					{
						ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.GOLD;
						ua.seeByUser = false;
						ua.onSaveSuccess += OnSuccessAchievement;
						ua.onSaveFail += delegate {
							ua.Save();
						};
						ua.Save();
					}
					else if(us.totalTeamGamesWin >= 3 && us.totalTeamGamesWin < 9 && ua.levelAchievement != UserAchievement.ACHIEVEMENT_LEVEL.SILVER)
					{
						ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.SILVER;
						ua.seeByUser = false;
						ua.onSaveSuccess += OnSuccessAchievement;
						ua.onSaveFail += delegate {
							ua.Save();
						};
						ua.Save();
					}
					else if(us.totalTeamGamesWin >= 1 && us.totalTeamGamesWin < 3 && ua.levelAchievement != UserAchievement.ACHIEVEMENT_LEVEL.BRONZE)
					{
						ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.BRONZE;
						ua.seeByUser = false;
						ua.onSaveSuccess += OnSuccessAchievement;
						ua.onSaveFail += delegate {
							ua.Save();
						};
						ua.Save();
					}
				}
				
			}
			
			if(!existAchievement)
			{
				UserAchievement ua = new UserAchievement(us.user);
				ua.typeAchievement = UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME;
				ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.BRONZE;
				ua.seeByUser = false;
				ua.onSaveSuccess += OnSuccessAchievement;
				ua.onSaveFail += delegate {
					ua.Save();
				};
				ua.Save();
			}
		}
		
		if(us.topicsGameWin.Count > 0)
		{
			bool existAchievement = false;

			foreach(UserAchievement ua in listAchievements)
			{
				if(ua.typeAchievement == UserAchievement.ACHIEVEMENT_TYPE.TOPIC && us.user.ObjectId == ua.userId)
				{
					existAchievement = true;
					if(us.topicsGameWin.Count >= 6 && ua.levelAchievement != UserAchievement.ACHIEVEMENT_LEVEL.GOLD)
					{
						ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.GOLD;
						ua.seeByUser = false;
						ua.onSaveSuccess += OnSuccessAchievement;
						ua.onSaveFail += delegate {
							ua.Save();
						};
						ua.Save();
					}
					else if(us.topicsGameWin.Count >= 3 && us.topicsGameWin.Count < 6 && ua.levelAchievement != UserAchievement.ACHIEVEMENT_LEVEL.SILVER)
					{
						ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.SILVER;
						ua.seeByUser = false;
						ua.onSaveSuccess += OnSuccessAchievement;
						ua.onSaveFail += delegate {
							ua.Save();
						};
						ua.Save();
					}
					else if(us.topicsGameWin.Count >= 1 && us.topicsGameWin.Count < 3 && ua.levelAchievement != UserAchievement.ACHIEVEMENT_LEVEL.BRONZE)
					{
						ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.BRONZE;
						ua.seeByUser = false;
						ua.onSaveSuccess += OnSuccessAchievement;
						ua.onSaveFail += delegate {
							ua.Save();
						};
						ua.Save();
					}
				}
			}
			
			if(!existAchievement)
			{
				UserAchievement ua = new UserAchievement(us.user);
				ua.typeAchievement = UserAchievement.ACHIEVEMENT_TYPE.TOPIC;
				ua.levelAchievement = UserAchievement.ACHIEVEMENT_LEVEL.BRONZE;
				ua.seeByUser = false;
				ua.onSaveSuccess += OnSuccessAchievement;
				ua.onSaveFail += delegate {
					ua.Save();
				};
				ua.Save();
			}
		}

		// Only the local player's achievement list is reloaded after the saves are started.
		if(us.user.ObjectId == UserManager.LocalUser.ObjectId)
		{
			UserAchievementManager.ReloadAchievements();
		}		
	}

	public static void OnSuccessAchievement()
	{
		Debug.Log("Achievement Save Success");
	}
	#endregion
}
