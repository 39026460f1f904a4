/*
 * Collects the sign-up fields and an avatar choice, checks them in order, then passes the account
 * to UserManager.SignUp. Activate fills the avatar grid from the basic atlas a single time. Each
 * entry's click stores the avatar as "atlasName.spriteName" and tells every entry which sprite was
 * chosen. A successful sign-up continues through LoginState.OnLoginSuccess, the same path a login
 * takes. Every failure sets ErrorManager's error type and shows the alert popup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sign-up: user, password twice, email and a basic avatar; a new account goes on as a login does.
/// </summary>
public class RegisterState : StateApp
{
	public UIInput inputUser;
	public UIInput inputPassword;
	public UIInput inputRepeatPassword;
	public UIInput inputEmail;
	public UIGrid scrollGrid;
	public GameObject scrollEntryPrefab;

	/// <summary>
	/// Stays empty until an avatar is clicked; while empty, sign-up stops with the AVATAR error.
	/// </summary>
	private string avatarSelected = string.Empty;
	private List<AvatarScrollEntry> scrollEntryList;

	/// <summary>
	/// The basic atlas's avatars are listed once, the first time the screen opens.
	/// </summary>
	public override void Activate()
	{
		// The null check keeps a reopened screen from adding a second copy of each avatar under
		// the grid.
		if(scrollEntryList == null)
		{
			scrollEntryList = new List<AvatarScrollEntry>();
			UIAtlas atlas = Resources.Load<UIAtlas>(AppAtlasVaues.PATH_AVATAR_ATLAS_BASIC);
			foreach(string avatar in atlas.GetListOfSprites())
			{
				AvatarScrollEntry entry = NGUITools.AddChild(scrollGrid.gameObject, scrollEntryPrefab).GetComponent<AvatarScrollEntry>();
				entry.onClick += OnClickAvatar;
				entry.AtlasAvatar = atlas;
				entry.SpriteAvatar = avatar;
				entry.gameObject.name = avatar;
				scrollEntryList.Add(entry);
			}
			scrollGrid.Reposition();
		}
	}

	private void OnClickAvatar(string nameAvatar, UIAtlas atlas)
	{
		// For example, atlas "A" and sprite "b" are stored as "A.b", and SignUp receives that
		// string.
		avatarSelected = atlas.name + "." + nameAvatar;
		foreach(AvatarScrollEntry entry in scrollEntryList)
		{
			// Every entry receives the chosen name, not only the one that was clicked.
			entry.AvatarSelected(nameAvatar);
		}
	}

	public void OnRegisterButtonAction()
	{
		// The checks run in this order and only the first failing one is shown: an empty field,
		// then passwords that differ, then no avatar.
		if(inputUser.value == string.Empty || inputPassword.value == string.Empty || inputRepeatPassword.value == string.Empty || inputEmail.value == string.Empty)
		{
			ShowError(ErrorManager.ERROR_TYPE.EMPTY_FIELD);
		}
		else if(inputPassword.value != inputRepeatPassword.value)
		{
			ShowError(ErrorManager.ERROR_TYPE.REPEAT_PASSWORD);
		}
		else if(avatarSelected == string.Empty)
		{
			ShowError(ErrorManager.ERROR_TYPE.AVATAR);
		}
		else
		{
			UserManager.onLoginSuccessEvent += OnRegisterSuccess;
			UserManager.onLoginFailEvent += OnRegisterFail;
			UserManager.SignUp(inputUser.value, inputPassword.value, inputEmail.value, avatarSelected);
		}
	}

	public void OnBackButtonAction()
	{
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.LOGIN, string.Empty);
	}

	/// <summary>
	/// Sends the analytics event first, then goes on as a login does.
	/// </summary>
	private void OnRegisterSuccess(User user)
	{
		ViQuizFlurry.RegisterFinished();
		LoginState.OnLoginSuccess(user);
	}

	private void OnRegisterFail()
	{
		ShowError(ErrorManager.ERROR_TYPE.REGISTER);
	}

	private void ShowError(ErrorManager.ERROR_TYPE errorType)
	{
		ErrorManager.ErrorType = errorType;
		rootApp.ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ALERT);
	}
}
