using UnityEngine;

/// <summary>
/// After the third question: shows a did-you-know of the match's topic while the player's seat is
/// saved, then the main menu. The tutorial's test match (no player logged in) saves nothing and
/// ends the tutorial.
/// </summary>
public class GameSavingState : StateApp
{
	public UILabel labelDidYouKnow;
	public float timeToNextState = 3f;

	public override void Activate()
	{
		labelDidYouKnow.text = GameManager.GetDidYouKnowText();
		if(UserManager.LocalUser != null)
		{
			GameManager.SaveGame(OnSaveSuccess, true, OnSaveFail);
		}
		else
		{
			Invoke("EndTutorial", timeToNextState);
		}
	}

	private void OnSaveSuccess()
	{
		Invoke("MainMenu", timeToNextState);
	}

	private void OnSaveFail()
	{
		ErrorManager.ErrorType = ErrorManager.ERROR_TYPE.OTHER;
		rootApp.ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ALERT);
	}

	private void MainMenu()
	{
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.MAIN_MENU, AppScenes.SCENE_MAIN_MENU);
	}

	private void EndTutorial()
	{
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.TUTORIAL_END, string.Empty);
	}
}
