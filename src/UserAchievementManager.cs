/*
 * Keeps process-wide static state for achievement records: the local user's rows loaded from
 * Parse, the subset still to be shown, and the rows of two users loaded together at the end of a
 * game. Each load creates a fresh UserAchievement, attaches the internal list builder and the
 * public events to its read callbacks, and starts the read. The lists only exist once that
 * callback has run. The level queries call HasAchievement on the loaded record with the statistics
 * from UserStatisticsManager, and ShowAchievementUnlock compares against listUserAchievements.
 * Both therefore need a load, or ClearAchievements for the list, to have happened first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Parse;

public class UserAchievementManager
{
	private static UserAchievement userAchievement;
	private static List<UserAchievement> listUserAchievements;
	private static List<UserAchievement> listUserAchievementsToShow;
	
	private static UserAchievement usersNoLocalAchievement;
	private static List<UserAchievement> listOUsersAchievementsNoLocal;
	
	public static event Action onCreateSuccessEvent  = delegate {  };
	public static event Action onCreateFailEvent     = delegate {  };
	public static event Action onUpdateSuccessEvent  = delegate {  };
	public static event Action onUpdateFailEvent     = delegate {  };
	public static event Action<IEnumerable<ParseObject>> onLoadLocalSuccessEvent = delegate {  };
	public static event Action onLoadLocalFailEvent     = delegate {  };
	public static event Action<IEnumerable<ParseObject>> onLoadOtherSuccessEvent = delegate {  };
	public static event Action onLoadOtherFailEvent     = delegate {  };
	
	
	public static UserAchievement LocalUserAchievement
	{
		get { return userAchievement; }
		set { userAchievement = value; }
	}
	
	public static List<UserAchievement> ListUserAchievements
	{
		get { return listUserAchievements; }
		set { listUserAchievements = value; }
	}
	
	public static List<UserAchievement> ListUserAchievementsToShow
	{
		get { return listUserAchievementsToShow; }
		set { listUserAchievementsToShow = value; }
	}
	
	public static UserAchievement UsersNoLocalAchievement
	{
		get { return usersNoLocalAchievement; }
		set { usersNoLocalAchievement = value; }
	}
	
	public static List<UserAchievement> ListOUsersAchievementsNoLocal
	{
		get { return listOUsersAchievementsNoLocal; }
		set {listOUsersAchievementsNoLocal = value; }
	}
		
	public static void LoadLocalUserAchievements(User user)
	{
		userAchievement = new UserAchievement();
		// Registered before the public event so the list is rebuilt before outside listeners
		// react. Adding onLoadLocalSuccessEvent copies its current subscribers into onReadSuccess,
		// so anyone who subscribes to the public event afterwards is not called for this read.
		userAchievement.onReadSuccess += OnLoadLocalUserSuccess;
		userAchievement.onReadSuccess += onLoadLocalSuccessEvent;
		userAchievement.onReadFail    += onLoadLocalFailEvent;
		userAchievement.Read(UserAchievement.USER_ID_COLUMN, user.ObjectId);
	}
	
	/// <summary>
	/// Loads the records of both users in one read over an array of two ids, into a single list
	/// that mixes both users' rows. Consumers tell the rows apart by userId. The list is reset to
	/// empty first and stays empty until the response arrives.
	/// </summary>
	public static void LoadAchievementsForGameFinal(User user, User user2)
	{
		usersNoLocalAchievement = new UserAchievement();
		listOUsersAchievementsNoLocal = new List<UserAchievement>();
		usersNoLocalAchievement.onReadSuccess += OnLoadAchievementInGameSuccess;
		usersNoLocalAchievement.onReadSuccess += onLoadOtherSuccessEvent;
		usersNoLocalAchievement.onReadFail    += onLoadOtherFailEvent;
		
		string[] users = new string[]{user.ObjectId, user2.ObjectId};
		usersNoLocalAchievement.Read(UserAchievement.USER_ID_COLUMN, users);
	}
	
	/// <summary>
	/// Rebuilds the to-show list from records whose seeByUser is false and reports whether there
	/// are any. The previous to-show list is discarded, including notices queued by
	/// ShowAchievementUnlock. It iterates listUserAchievements, so a load or ClearAchievements must
	/// come first.
	/// </summary>
	public static bool ShowAchievementUnlocked()
	{
		listUserAchievementsToShow = new List<UserAchievement>();
		foreach(UserAchievement ua in listUserAchievements)
		{
			if(!ua.seeByUser)
			{
				listUserAchievementsToShow.Add(ua);
			}
		}
		if(listUserAchievementsToShow.Count > 0)
		{
			return true;
		}
		return false;
	}
	
	public static void ReloadAchievements()
	{
		LoadLocalUserAchievements(UserManager.LocalUser);
	}
	
	/// <summary>
	/// Leaves an empty list, so later checks find no records instead of a null list.
	/// </summary>
	public static void ClearAchievements()
	{
		listUserAchievements = new List<UserAchievement>();
	}
	
	/// <summary>
	/// Returns the highest level reached for one type by testing GOLD, then SILVER, then BRONZE,
	/// and stopping at the first hit. With 4 single wins, GOLD fails because it needs 9, and SILVER
	/// passes, giving SILVER. It never queues a notice, because showAchievement keeps its default
	/// of false.
	/// </summary>
	public static UserAchievement.ACHIEVEMENT_LEVEL GetAchievementLocalLevel(UserAchievement.ACHIEVEMENT_TYPE type)
	{
		if(userAchievement.HasAchievement(type, UserAchievement.ACHIEVEMENT_LEVEL.GOLD, UserStatisticsManager.UserStatistics))
		{
			return UserAchievement.ACHIEVEMENT_LEVEL.GOLD;
		}
		if(userAchievement.HasAchievement(type, UserAchievement.ACHIEVEMENT_LEVEL.SILVER, UserStatisticsManager.UserStatistics))
		{
			return UserAchievement.ACHIEVEMENT_LEVEL.SILVER;
		}
		if(userAchievement.HasAchievement(type, UserAchievement.ACHIEVEMENT_LEVEL.BRONZE, UserStatisticsManager.UserStatistics))
		{
			return UserAchievement.ACHIEVEMENT_LEVEL.BRONZE;
		}
		
		return UserAchievement.ACHIEVEMENT_LEVEL.NOTHING;
	}
	
	/// <summary>
	/// Returns the level reached in all three types at once, which works out to the lowest per-type
	/// level. Take 9 single wins, 3 team wins and 1 topic: gold fails on team and topics, silver
	/// fails on topics, and bronze passes all three, giving BRONZE.
	/// </summary>
	public static UserAchievement.ACHIEVEMENT_LEVEL GetAchievementLocalTotalLevel()
	{
		if(userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME, UserAchievement.ACHIEVEMENT_LEVEL.GOLD, UserStatisticsManager.UserStatistics) &&
		   userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME, UserAchievement.ACHIEVEMENT_LEVEL.GOLD, UserStatisticsManager.UserStatistics) &&
		   userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TOPIC, UserAchievement.ACHIEVEMENT_LEVEL.GOLD, UserStatisticsManager.UserStatistics))
		{
			return UserAchievement.ACHIEVEMENT_LEVEL.GOLD;
		}
		if(userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME, UserAchievement.ACHIEVEMENT_LEVEL.SILVER, UserStatisticsManager.UserStatistics) &&
		   userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME, UserAchievement.ACHIEVEMENT_LEVEL.SILVER, UserStatisticsManager.UserStatistics) &&
		   userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TOPIC, UserAchievement.ACHIEVEMENT_LEVEL.SILVER, UserStatisticsManager.UserStatistics))
		{
			return UserAchievement.ACHIEVEMENT_LEVEL.SILVER;
		}
		if(userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME, UserAchievement.ACHIEVEMENT_LEVEL.BRONZE, UserStatisticsManager.UserStatistics) &&
		   userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME, UserAchievement.ACHIEVEMENT_LEVEL.BRONZE, UserStatisticsManager.UserStatistics) &&
		   userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TOPIC, UserAchievement.ACHIEVEMENT_LEVEL.BRONZE, UserStatisticsManager.UserStatistics))
		{
			return UserAchievement.ACHIEVEMENT_LEVEL.BRONZE;
		}
		
		return UserAchievement.ACHIEVEMENT_LEVEL.NOTHING;
	}
	
	/// <summary>
	/// Queues a notice for the local user unless listUserAchievements already holds a seen record
	/// with the same type and level. A matching record that is still unseen does not block it.
	/// Nothing checks the to-show list itself, so two calls with the same pair queue two notices.
	/// </summary>
	public static void ShowAchievementUnlock(UserAchievement.ACHIEVEMENT_TYPE type, UserAchievement.ACHIEVEMENT_LEVEL level)
	{
		if(listUserAchievementsToShow == null)
		{
			listUserAchievementsToShow = new List<UserAchievement>();
		}
		
		UserAchievement ua = new UserAchievement(UserManager.LocalUser);
		ua.typeAchievement = type;
		ua.levelAchievement = level;
		
		bool existAchievement = false;
		foreach(UserAchievement UaInUser in listUserAchievements)
		{
			if(UaInUser.levelAchievement == level && UaInUser.typeAchievement == type && UaInUser.seeByUser)
			{
				existAchievement = true;
			}
		}
		
		if(!existAchievement)
		{
			listUserAchievementsToShow.Add(ua);
		}
	}
	
	/// <summary>
	/// Replaces the local list rather than appending to it, with one record per returned row.
	/// </summary>
	private static void OnLoadLocalUserSuccess(IEnumerable<ParseObject> response)
	{
		listUserAchievements = new List<UserAchievement>();
		foreach (ParseObject po in response)
		{
			UserAchievement ua = new UserAchievement(po);
			Debug.Log("ua "+ ua.objectID);
			listUserAchievements.Add(ua);
		}
		userAchievement.onReadSuccess -= onLoadOtherSuccessEvent;
	}
	
	/// <summary>
	/// Replaces the mixed two-user list in the same way, with one record per returned row.
	/// </summary>
	private static void OnLoadAchievementInGameSuccess(IEnumerable<ParseObject> response)
	{
		listOUsersAchievementsNoLocal = new List<UserAchievement>();
		foreach (ParseObject po in response)
		{
			UserAchievement ua = new UserAchievement(po);
			Debug.Log("Cargo en la lista de Achievements:  "+ ua.objectID);
			listOUsersAchievementsNoLocal.Add(ua);
		}
		usersNoLocalAchievement.onReadSuccess -= onLoadOtherSuccessEvent;
	}
	
	private static void ShowAchievement(UserAchievement ua)
	{
	}
}
