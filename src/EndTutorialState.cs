/*
 * Handles the three buttons shown after the tutorial. Each button logs an analytics event through
 * ViQuizFlurry and switches the app to another state and scene. Two of them first store the
 * first-install flag in PlayerPrefs: 0 when playing again, and 1 when the user already has an
 * account.
 */
using UnityEngine;

public class EndTutorialState : StateApp
{
		public EndTutorialState ()
		{

		}

		public override void InitState ()
		{

		}

		public override void Activate ()
		{

		}

		public override void Desactivate ()
		{
				base.Desactivate ();
		}
		
		public void OnRegisterButtonAction ()
		{
				ViQuizFlurry.RegisterPushed ();
				rootApp.ChangeState (StateReferenceApp.TYPE_STATE.REGISTER, AppScenes.SCENE_LOGIN);

				Debug.Log (PlayerPrefs.GetInt (AppPlayerPrefsFields.KEY_FIRST_INSTALL));
		}
		
		public void OnPlayAgainAction ()
		{
				QuestionManager.SelectRandomTopic ();

				// Saving right away writes the flag to disk before the state change.
				PlayerPrefs.SetInt (AppPlayerPrefsFields.KEY_FIRST_INSTALL, 0);
				PlayerPrefs.Save ();

				Debug.Log ("entro a jugar de nuevo");

				ViQuizFlurry.RepeatGameTest ();

				rootApp.ChangeState (StateReferenceApp.TYPE_STATE.GAME_ANSWER_CORRECT, AppScenes.SCENE_GAME);
		}
		
		public void OnHaveAccountAction ()
		{
				PlayerPrefs.SetInt (AppPlayerPrefsFields.KEY_FIRST_INSTALL, 1);
				PlayerPrefs.Save ();

				ViQuizFlurry.AlreadyHaveAccount ();

				rootApp.ChangeState (StateReferenceApp.TYPE_STATE.LOGIN, AppScenes.SCENE_LOGIN);
		}
}
