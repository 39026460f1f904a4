using UnityEngine;

/// <summary>
/// First screen: loads the questions, then after the splash logs the saved user in, opens the
/// tutorial on a first launch, or the login screen.
/// </summary>
public class SplashState : StateApp
{
	public float timeInSplash = 2f;

	public override void Activate()
	{
		QuestionManager.InitQuestions();
		Invoke("EndSplash", timeInSplash);
	}

	private void EndSplash()
	{
		if(UserManager.HasLocalUserSaved())
		{
			UserManager.onLoginSuccessEvent += LoginState.OnLoginSuccess;
			UserManager.onLoginFailEvent += OnAutoLoginFail;
			UserManager.AutoLogin();
		}
		else if(RootApp.FirstInstall)
		{
			QuestionManager.SelectRandomTopic();
			rootApp.ChangeState(StateReferenceApp.TYPE_STATE.TUTORIAL, string.Empty);
		}
		else
		{
			rootApp.ChangeState(StateReferenceApp.TYPE_STATE.LOGIN, string.Empty);
		}
	}

	private void OnAutoLoginFail()
	{
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.LOGIN, string.Empty);
	}
}
