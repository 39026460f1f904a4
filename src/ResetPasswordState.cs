using UnityEngine;

/// <summary>
/// Asks the server to send a password reset to an account's email, then goes back to the login.
/// </summary>
public class ResetPasswordState : StateApp
{
	public UIInput inputEmail;

	public void OnResetPasswordButtonAction()
	{
		if(inputEmail.value == string.Empty)
		{
			ShowError(ErrorManager.ERROR_TYPE.EMPTY_FIELD);
			return;
		}
		UserManager.onResetPasswordSuccessEvent += OnResetPasswordSuccess;
		UserManager.onResetPasswordFailEvent += OnResetPasswordFail;
		UserManager.ResetPassword(inputEmail.value);
	}

	public void OnBackButtonAction()
	{
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.LOGIN, string.Empty);
	}

	private void OnResetPasswordSuccess()
	{
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.LOGIN, string.Empty);
	}

	private void OnResetPasswordFail()
	{
		ShowError(ErrorManager.ERROR_TYPE.RESET_PASSWORD);
	}

	private void ShowError(ErrorManager.ERROR_TYPE errorType)
	{
		ErrorManager.ErrorType = errorType;
		rootApp.ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ALERT);
	}
}
