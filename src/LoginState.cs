using UnityEngine;
using System.Collections.Generic;
using Parse;

/// <summary>
/// Log in with user and password. OnLoginSuccess is the step after any login (log in, sign-up,
/// auto-login): it loads the player's statistics and achievements, then opens the main menu.
/// </summary>
public class LoginState : StateApp
{
	public UIInput inputUser;
	public UIInput inputPassword;

	public void OnLoginButtonAction()
	{
		if(inputUser.value == string.Empty || inputPassword.value == string.Empty)
		{
			ErrorManager.ErrorType = ErrorManager.ERROR_TYPE.EMPTY_FIELD;
			rootApp.ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ALERT);
			return;
		}
		UserManager.onLoginSuccessEvent += OnLoginSuccess;
		UserManager.onLoginFailEvent += OnLoginFail;
		UserManager.Login(inputUser.value, inputPassword.value);
	}

	public void OnRegisterButtonAction()
	{
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.REGISTER, string.Empty);
	}

	public void OnResetPasswordButtonAction()
	{
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.RESET_PASSWORD, string.Empty);
	}

	private void OnLoginFail()
	{
		ErrorManager.ErrorType = ErrorManager.ERROR_TYPE.LOGIN;
		rootApp.ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ALERT);
	}

	public static void OnLoginSuccess(User user)
	{
		UserStatisticsManager.LoadUserStatistics(user, OnLoadStatisticsSuccess);
	}

	/// <summary>
	/// The row found becomes the player's statistics; a player with none gets a new row.
	/// </summary>
	private static void OnLoadStatisticsSuccess(IEnumerable<ParseObject> list)
	{
		bool found = false;
		foreach(ParseObject statistics in list)
		{
			UserStatisticsManager.UserStatistics = new UserStatistics(statistics);
			found = true;
		}
		if(!found)
		{
			UserStatisticsManager.CreateNewUserStatistics(UserManager.LocalUser);
		}
		UserAchievementManager.LoadLocalUserAchievements(UserManager.LocalUser);
		RootApp.Instance.ChangeState(StateReferenceApp.TYPE_STATE.MAIN_MENU, AppScenes.SCENE_MAIN_MENU);
	}
}
