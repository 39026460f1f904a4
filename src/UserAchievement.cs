/*
 * Models one achievement record per user on the Parse backend and decides from a user's statistics
 * whether an achievement has been earned. The ParseObject constructor and FillParseObject mirror
 * each other over the same four columns, and both enums are stored as their integer values. The
 * PrepareQuery overloads build lookups on the class name that every constructor sets.
 * HasAchievement ignores the instance's own fields. It compares the statistics passed in against
 * fixed thresholds and can queue an unlock notice through UserAchievementManager.
 */
using UnityEngine;
using Parse;

public class UserAchievement : LogicObject
{
	#region ENUMS
	/// <summary>
	/// FillParseObject persists this as an integer and the ParseObject constructor casts it back,
	/// so NOTHING is 0 and GOLD is 3. Reordering or inserting members changes the meaning of rows
	/// already stored.
	/// </summary>
	public enum ACHIEVEMENT_LEVEL
	{
		NOTHING, BRONZE, SILVER, GOLD
	};
	
	/// <summary>
	/// Stored as an integer in the same way, with SINGLE_GAME as 0 and TOPIC as 2.
	/// </summary>
	public enum ACHIEVEMENT_TYPE
	{
		SINGLE_GAME, TEAM_GAME, TOPIC
	};
	#endregion

	#region FIELDS
	
	public static readonly string 
	SPRITE_SINGLE_BRONZE_LOCK			= "bronce_individual_lock", 
	SPRITE_SINGLE_BRONZE				= "bronce_individual",
	SPRITE_SINGLE_SILVER				= "plata_individual",
	SPRITE_SINGLE_GOLD					= "oro_individual",
	SPRITE_TEAM_BRONZE_LOCK				= "bronce_equipos_lock",
	SPRITE_TEAM_BRONZE					= "bronce_equipos",
	SPRITE_TEAM_SILVER					= "plata_equipos",
	SPRITE_TEAM_GOLD					= "oro_equipos",
	SPRITE_TOPIC_BRONZE_LOCK			= "bronce_tema_lock",
	SPRITE_TOPIC_BRONZE					= "bronce_tema",
	SPRITE_TOPIC_SILVER					= "plata_tema",
	SPRITE_TOPIC_GOLD					= "oro_tema";
	
	public static readonly string USER_COLUMN               = "user";
	public static readonly string USER_ID_COLUMN            = "user_id";
	public static readonly string TYPE_ACHIEVEMENT_COLUMN   = "type_achievement";
	public static readonly string LEVEL_ACHIEVEMENT_COLUMN  = "level_achievement";
	public static readonly string SEE_BY_USER     			= "see_by_user";
	
	/// <summary>
	/// Holds the owning user's ObjectId as text, written to and matched against USER_ID_COLUMN.
	/// </summary>
	public string userId;
	public ACHIEVEMENT_TYPE typeAchievement;
	public ACHIEVEMENT_LEVEL levelAchievement;
	
	public bool seeByUser;
	
	#endregion
	
	public UserAchievement()
	{
		CLASS = "UserAchievement";
	}
	
	public UserAchievement(ParseObject parseObject)
	{
		CLASS = "UserAchievement";
		objectID = parseObject.ObjectId;
		userId = parseObject.Get<string>(USER_ID_COLUMN);
		typeAchievement = (ACHIEVEMENT_TYPE) parseObject.Get<int>(TYPE_ACHIEVEMENT_COLUMN);
		levelAchievement = (ACHIEVEMENT_LEVEL) parseObject.Get<int>(LEVEL_ACHIEVEMENT_COLUMN);
		seeByUser = parseObject.Get<bool>(SEE_BY_USER);
	}
	
	/// <summary>
	/// Starts an unseen record for the given user at SINGLE_GAME and NOTHING.
	/// UserAchievementManager.ShowAchievementUnlock then overwrites the type and level.
	/// </summary>
	public UserAchievement(User user)
	{
		CLASS = "UserAchievement";
		userId = user.ObjectId;
		typeAchievement = ACHIEVEMENT_TYPE.SINGLE_GAME;
		levelAchievement = ACHIEVEMENT_LEVEL.NOTHING;
		seeByUser = false;
	}
	
	#region LOGICS
	
	/// <summary>
	/// Returns true when the statistics reach the threshold for the given type and level. Single
	/// and team wins need 1, 3 or 9 for bronze, silver and gold, and topics need 1, 3 or 6 entries
	/// in topicsGameWin. With 4 team wins, TEAM_GAME passes BRONZE and SILVER but fails GOLD. Each
	/// call tests one level only, so a caller wanting the highest level must ask from GOLD down.
	/// When showAchievement is true, a passing check queues a notice before returning.
	/// </summary>
	public bool HasAchievement(ACHIEVEMENT_TYPE type, ACHIEVEMENT_LEVEL level, UserStatistics userStatistic, bool showAchievement = false)
	{
		if(type == ACHIEVEMENT_TYPE.SINGLE_GAME)
		{
			if(level == ACHIEVEMENT_LEVEL.BRONZE)
			{
				if(userStatistic.totalSingleGamesWin >= 1)
				{
					if(showAchievement)
					{
						UserAchievementManager.ShowAchievementUnlock(type, level);
					}
					return true;
				}
			}
			else if(level == ACHIEVEMENT_LEVEL.SILVER)
			{
				if(userStatistic.totalSingleGamesWin >= 3)
				{
					if(showAchievement)
					{
						UserAchievementManager.ShowAchievementUnlock(type, level);
					}
					return true;
				}
			}
			else if(level == ACHIEVEMENT_LEVEL.GOLD)
			{
				if(userStatistic.totalSingleGamesWin >= 9)
				{
					if(showAchievement)
					{
						UserAchievementManager.ShowAchievementUnlock(type, level);
					}
					return true;
				}
			}
		}
		else if(type == ACHIEVEMENT_TYPE.TEAM_GAME)
		{
			if(level == ACHIEVEMENT_LEVEL.BRONZE)
			{
				if(userStatistic.totalTeamGamesWin >= 1)
				{
					if(showAchievement)
					{
						UserAchievementManager.ShowAchievementUnlock(type, level);
					}
					return true;
				}
			}
			else if(level == ACHIEVEMENT_LEVEL.SILVER)
			{
				if(userStatistic.totalTeamGamesWin >= 3)
				{
					if(showAchievement)
					{
						UserAchievementManager.ShowAchievementUnlock(type, level);
					}
					return true;
				}
			}
			else if(level == ACHIEVEMENT_LEVEL.GOLD)
			{
				if(userStatistic.totalTeamGamesWin >= 9)
				{
					if(showAchievement)
					{
						UserAchievementManager.ShowAchievementUnlock(type, level);
					}
					return true;
				}
			}
		}
		else if(type == ACHIEVEMENT_TYPE.TOPIC)
		{
			// Counts the entries of topicsGameWin rather than a numeric total, and the gold bar
			// here is 6, not 9.
			if(level == ACHIEVEMENT_LEVEL.BRONZE)
			{
				if(userStatistic.topicsGameWin.Count >= 1)
				{
					if(showAchievement)
					{
						UserAchievementManager.ShowAchievementUnlock(type, level);
					}
					return true;
				}
			}
			else if(level == ACHIEVEMENT_LEVEL.SILVER)
			{
				if(userStatistic.topicsGameWin.Count>= 3)
				{
					if(showAchievement)
					{
						UserAchievementManager.ShowAchievementUnlock(type, level);
					}
					return true;
				}
			}
			else if(level == ACHIEVEMENT_LEVEL.GOLD)
			{
				if(userStatistic.topicsGameWin.Count >= 6)
				{
					if(showAchievement)
					{
						UserAchievementManager.ShowAchievementUnlock(type, level);
					}
					return true;
				}
			}
		}
		// Reached for NOTHING, for a type that matches no branch, and whenever a count falls
		// short. Asking about NOTHING therefore always gives false.
		return false;
	}
	
	#endregion
	
	#region PARSE FUNCTIONS
		
	/// <summary>
	/// Adds this record's columns to the object the base class prepares. The enum casts here are
	/// what the ParseObject constructor reverses on load.
	/// </summary>
	public override ParseObject FillParseObject()
	{
		ParseObject parseObject = base.FillParseObject();
		parseObject[USER_ID_COLUMN] = userId.ToString();
		parseObject[TYPE_ACHIEVEMENT_COLUMN] = (int)typeAchievement;
		parseObject[LEVEL_ACHIEVEMENT_COLUMN] = (int)levelAchievement;
		parseObject[SEE_BY_USER] = seeByUser;
		return parseObject;
	}
	
	protected override ParseQuery<ParseObject> PrepareQuery ()
	{
		ParseQuery<ParseObject> query = ParseObject.GetQuery(CLASS);
		return query;
	}
	
	/// <summary>
	/// Filters on a column that holds a pointer to the given ParseObject.
	/// </summary>
	protected override ParseQuery<ParseObject> PrepareQuery (string column, ParseObject po)
	{
		ParseQuery<ParseObject> query = ParseObject.GetQuery(CLASS);
		query = query.WhereEqualTo(column, po);
		return query;
	}
	
	protected override ParseQuery<ParseObject> PrepareQuery (string column, string objectID)
	{
		ParseQuery<ParseObject> query = ParseObject.GetQuery(CLASS);
		query = query.WhereEqualTo(column, objectID);
		return query;
	}
	
	/// <summary>
	/// Matches every row whose column equals any of the ids, so one query can cover several users.
	/// </summary>
	protected override ParseQuery<ParseObject> PrepareQuery (string column, string[] objectIDs)
	{
		ParseQuery<ParseObject> query = ParseObject.GetQuery(CLASS);
		query = query.WhereContainedIn(column, objectIDs);
		return query;
	}

	#endregion
}
