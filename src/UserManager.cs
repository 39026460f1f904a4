/*
 * Holds the signed-in user and two ghost users in static fields and wraps the Parse user calls for
 * login, sign-up, session resume, password reset, update and logout. Each network call returns a
 * Task that TaskManager.Launch drives through a coroutine. The coroutine checks the task once per
 * frame and, when it is done, updates PlayerPrefs and fires the matching static event. Every
 * coroutine ends with ClearEvents, so listeners last for one completion of any kind and must
 * subscribe again before the next call. Avatar atlases are chosen from the local user's combined
 * achievement level through UserAchievementManager.
 */
using UnityEngine;
using Parse;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public class UserManager 
{
	private static User currentUser;
	private static User ghost1;
	private static User ghost2;
	private static UIAtlas[] atlasAvatar;
	
	public static event Action<User> onLoginSuccessEvent    = delegate {  };
	public static event Action onLoginFailEvent   		    = delegate {  };
	public static event Action onUpdateSuccessEvent  	    = delegate {  };
	public static event Action onUpdateFailEvent     	    = delegate {  };
	public static event Action onResetPasswordSuccessEvent  = delegate {  };
	public static event Action onResetPasswordFailEvent     = delegate {  };
    private static bool demo = false;
    
	public static User LocalUser
	{
		get { return currentUser; }
	}
    public static User Ghost1
	{
		get { return ghost1; }
	}
    public static User Ghost2
	{
		get { return ghost2; }
	}
    public static bool Demo
    {
        get
        {
            return demo;
        }
        set
        {
            demo = value;
        }
    }
    public static string AvatarSelected 
	{
		get { return currentUser.avatarSelected; }
		set { currentUser.avatarSelected = value; }
	}
    
    /// <summary>
    /// True only if the flag exists and equals 1. WaitForUserTask writes 1 on success and 0 on
    /// failure, and Logout deletes the flag.
    /// </summary>
    public static bool HasLocalUserSaved()
    {
    	if (PlayerPrefs.HasKey(AppPlayerPrefsFields.KEY_LOGIN_SUCCESS) && PlayerPrefs.GetInt(AppPlayerPrefsFields.KEY_LOGIN_SUCCESS) == 1)
        {
            return true;
        }
        return false;
    }
    
	public static void Login(string username, string password)
	{
        // Stored before the outcome is known, so a failed attempt still leaves this username
        // saved.
        PlayerPrefs.SetString(AppPlayerPrefsFields.KEY_USERNAME, username);
        
		Task<ParseUser> parseUserTask = ParseUser.LogInAsync(username, password);
		TaskManager.Launch(WaitForUserTask(parseUserTask));
	}
    
	public static void SignUp(string userName, string password, string email, string avatarName)
	{
		User user = new User(userName, password, email, avatarName);
		ParseUser parseUser = user.FillParseUser();

        PlayerPrefs.SetString(AppPlayerPrefsFields.KEY_USERNAME, userName);

		Task parseUserTask = parseUser.SignUpAsync();
		TaskManager.Launch(WaitForUserTask(parseUserTask));
	    // Set as soon as the request starts, whatever its outcome.
	    demo = true;
    }
	
	public static void AutoLogin()
	{
		// Resumes the session token saved by the last successful WaitForUserTask. Success and
		// failure go through the same login events as Login.
		string sessionToken = PlayerPrefs.GetString(AppPlayerPrefsFields.KEY_SESSION_TOKEN);
		
		Task<ParseUser> dataTask = ParseUser.BecomeAsync(sessionToken);
		TaskManager.Launch(WaitForUserTask(dataTask));
	}
	
	public static void ResetPassword(string email)
	{
		Task dataTask = ParseUser.RequestPasswordResetAsync(email);
		TaskManager.Launch(WaitResetPassword(dataTask));
	}
	
	/// <summary>
	/// Clears the stored keys and the Parse session, but currentUser and the ghost users keep their
	/// values.
	/// </summary>
	public static void Logout()
	{
        Debug.Log("Logout, con borrado de keys [UserManager]");
        PlayerPrefs.DeleteKey(AppPlayerPrefsFields.KEY_USERNAME);
        PlayerPrefs.DeleteKey(AppPlayerPrefsFields.KEY_PASSWORD);
        PlayerPrefs.DeleteKey(AppPlayerPrefsFields.KEY_SESSION_TOKEN);
        PlayerPrefs.DeleteKey(AppPlayerPrefsFields.KEY_LOGIN_SUCCESS);
		ParseUser.LogOut();
	}
	
	public static UIAtlas GetAtlasFromAvatarUser()
	{
		// avatarSelected is expected to be an atlas name, a dot, then a sprite name. For
		// "set1.face3", this loads atlas "set1" from the avatar folder.
		string[] avatar = currentUser.avatarSelected.Split('.');
		Debug.Log(avatar[0]);
		return Resources.Load<UIAtlas>(AppAtlasVaues.PATH_AVATAR_ATLAS + "/" + avatar[0]);
	}

    public static string GetSpriteFromAvatarUser()
    {
        // Returns the part after the first dot. A value with no dot has no second part, and the
        // index throws.
        string[] avatar = currentUser.avatarSelected.Split('.');
        Debug.Log(avatar[1]);
        return avatar[1];
    }

	/// <summary>
	/// Chooses which avatar atlases the local user may pick, based on the combined achievement
	/// level. GOLD returns every atlas in the folder, SILVER the same array with the gold atlas set
	/// to null, BRONZE with silver and gold set to null, and NOTHING the basic folder instead.
	/// Removed atlases stay as null slots, so the array length is unchanged and callers must skip
	/// nulls. Each branch test evaluates GetAchievementLocalTotalLevel again, and it needs the
	/// local achievements loaded.
	/// </summary>
	public static UIAtlas[] GetAtlasUnlockedFromUser()
	{
		if(UserAchievementManager.GetAchievementLocalTotalLevel() == UserAchievement.ACHIEVEMENT_LEVEL.GOLD)
		{
			Debug.Log("Usuario, total level Gold");
			UIAtlas[] listAtlas = Resources.LoadAll<UIAtlas>(AppAtlasVaues.PATH_AVATAR_ATLAS);
			return listAtlas;
		}
		else if(UserAchievementManager.GetAchievementLocalTotalLevel() == UserAchievement.ACHIEVEMENT_LEVEL.SILVER)
		{
			Debug.Log("Usuario, total level Silver");
			UIAtlas[] listAtlas = Resources.LoadAll<UIAtlas>(AppAtlasVaues.PATH_AVATAR_ATLAS);
			for(int i = 0; i < listAtlas.Length; i++)
			{
				if(listAtlas[i].name == AppAtlasVaues.NAME_AVATAR_ATLAS_GOLD)
				{
	                listAtlas[i] = null;
	            }
	        }
				
			return listAtlas;
		}
		else if(UserAchievementManager.GetAchievementLocalTotalLevel() == UserAchievement.ACHIEVEMENT_LEVEL.BRONZE)
		{
			UIAtlas[] listAtlas = Resources.LoadAll<UIAtlas>(AppAtlasVaues.PATH_AVATAR_ATLAS);
			Debug.Log("Usuario, total level Broce");
	        for (int i = 0; i < listAtlas.Length; i++)
	        {
				if(listAtlas[i].name == AppAtlasVaues.NAME_AVATAR_ATLAS_SILVER || listAtlas[i].name == AppAtlasVaues.NAME_AVATAR_ATLAS_GOLD)
				{
	                listAtlas[i] = null;
	            }
	        }
				
			return listAtlas;
		}
		
		return Resources.LoadAll<UIAtlas>(AppAtlasVaues.PATH_AVATAR_ATLAS_BASIC);
	}
	
	public static void ReadListTeam(Action<IEnumerable<ParseObject>> action, Action actionFail)
	{
		Team team = new Team();
		// Either callback may be null, in which case it is not attached.
		if(action != null)
		{
			team.onReadSuccess += action;
		}
		if(actionFail != null)
		{
			team.onReadFail += actionFail;
		}
		team.Read();
	}
	
	/// <summary>
	/// The name only goes to PlayerPrefs. What gets saved is whatever currentUser already holds, so
	/// set its fields before calling.
	/// </summary>
	public static void UpdateUser(string userName)
	{
	   	Debug.Log("llego a updateUser");
		
        PlayerPrefs.SetString(AppPlayerPrefsFields.KEY_USERNAME, userName);
		ParseUser parseUser = currentUser.FillParseUser();
		
		Task task = parseUser.SaveAsync();
		TaskManager.Launch(WaitUpdateUser(task));
	}
	
	/// <summary>
	/// Resets every event to an empty delegate, dropping all subscribers at once. As a result, a
	/// finished password reset also removes pending login listeners.
	/// </summary>
	private static void ClearEvents()
	{
		onLoginSuccessEvent	  = delegate {  };
		onLoginFailEvent   = delegate {  };
		onUpdateSuccessEvent  = delegate {  };
		onUpdateFailEvent     = delegate {  };
		onResetPasswordSuccessEvent = delegate {  };
		onResetPasswordFailEvent    = delegate {  };
	}
	
	/// <summary>
	/// Polls the task each frame until it completes. Login, sign-up and session resume all end
	/// here, which is why it takes a plain Task and reads the signed-in user from
	/// ParseUser.CurrentUser instead of the task result.
	/// </summary>
	private static System.Collections.IEnumerator WaitForUserTask(Task task)
	{
		while (!task.IsCompleted)
		{
			yield return null;
		}
		
		if(task.IsFaulted || task.IsCanceled)
		{
            PlayerPrefs.SetInt(AppPlayerPrefsFields.KEY_LOGIN_SUCCESS, 0);
			ShowErrors(task.Exception);
			onLoginFailEvent();
		}
		else
		{
            PlayerPrefs.SetInt(AppPlayerPrefsFields.KEY_LOGIN_SUCCESS, 1);
            // Saved so that AutoLogin can resume this session later.
            PlayerPrefs.SetString(AppPlayerPrefsFields.KEY_SESSION_TOKEN, ParseUser.CurrentUser.SessionToken);
			currentUser = new User(ParseUser.CurrentUser);

            // The ghost lookups start without being awaited, and their continuations run on
            // whichever thread completes the query. onLoginSuccessEvent fires right after, so when
            // listeners run, Ghost1 and Ghost2 can still be null or hold the users from a previous
            // login.
            ParseUser.Query.WhereEqualTo("objectId", AppGhost.GHOST_ID1).FindAsync().ContinueWith(t =>
            {
                IEnumerable<ParseUser> results = t.Result;
                foreach (ParseUser po in results)
                {
                    ghost1 = new User(po);
                    ghost1.FillParseUser();
                }

            }, TaskContinuationOptions.ExecuteSynchronously);

            ParseUser.Query.WhereEqualTo("objectId", AppGhost.GHOST_ID2).FindAsync().ContinueWith(t =>
            {
                IEnumerable<ParseUser> results = t.Result;
                foreach (ParseUser po in results)
                {
                    ghost2 = new User(po);
                    ghost2.FillParseUser();
                }
            }, TaskContinuationOptions.ExecuteSynchronously);

			onLoginSuccessEvent(currentUser);
		}
		
		// Runs on both outcomes, after the event has fired.
		ClearEvents();
	}
	
	private static System.Collections.IEnumerator WaitUpdateUser(Task task)
	{
		while (!task.IsCompleted)
		{
			yield return null;
		}
		
		if(task.IsFaulted || task.IsCanceled)
		{
			ShowErrors(task.Exception);
			onUpdateFailEvent();
		}
		else
		{
			onUpdateSuccessEvent();
		}
		
		ClearEvents();
	}
	
	private static System.Collections.IEnumerator WaitResetPassword(Task task)
	{
		while (!task.IsCompleted)
		{
			yield return null;
		}
		
		if(task.IsFaulted || task.IsCanceled)
		{
			ShowErrors(task.Exception);
			onResetPasswordFailEvent();
		}
		else
		{
			onResetPasswordSuccessEvent();
		}
		
		ClearEvents();
	}
	
	/// <summary>
	/// Logs the aggregate, then the message, help link and stack trace of each inner exception.
	/// </summary>
	private static void ShowErrors(AggregateException aggregateException)
	{
		Debug.LogError("Fail: " + aggregateException);
		// A cancelled task has no exception to list.
		if (aggregateException == null)
		{
			return;
		}
	   	
	   	foreach (Exception exception in aggregateException.InnerExceptions)
		{
		    Debug.LogError("Error message: " + exception.Message);
	   		Debug.LogError("Error help link: " + exception.HelpLink);
		    Debug.LogError("Error StackTrace: " + exception.StackTrace);
		}
	}
}
