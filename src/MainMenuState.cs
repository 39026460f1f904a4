/*
 * Main menu actions: picking a topic (a given one or a random one), opening the games list, or
 * opening the profile. The switcher slider chooses the mode: value 0 means a single game, and
 * value 1 a team game, which is allowed only when the local user has a non-empty teamSelected. The
 * topic buttons set GameManager.GameType and the topic in QuestionManager before moving to the
 * search-or-create state.
 */
using UnityEngine;

public class MainMenuState : StateApp
{
		/// <summary>
		/// TOPIC_01 has no initializer, so it defaults to 0, making the six values 0 to 5 unless
		/// they are set in the inspector.
		/// </summary>
		public int TOPIC_01;
		public int TOPIC_02 = 1;
		public int TOPIC_03 = 2;
		public int TOPIC_04 = 3;
		public int TOPIC_05 = 4;
		public int TOPIC_06 = 5;
		public UISlider switcher;

		public MainMenuState ()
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
				
		}

		public void OnRandomTopicButtonAction ()
		{
				// Only an exact 0 or 1 acts; a slider value in between does nothing.
				if (switcher.value == 0) {
						GameManager.GameType = GameManager.GAME_TYPE.SINGLE_GAME;
						QuestionManager.SelectRandomTopic ();
						rootApp.ChangeState (StateReferenceApp.TYPE_STATE.SEARCH_OR_CREATE, string.Empty);
				}
				else if (switcher.value == 1) {
						if (UserManager.LocalUser.teamSelected != null && UserManager.LocalUser.teamSelected != string.Empty) {
								Debug.Log (UserManager.LocalUser.teamSelected);
								GameManager.GameType = GameManager.GAME_TYPE.TEAM_GAME;
								QuestionManager.SelectRandomTopic ();
								rootApp.ChangeState (StateReferenceApp.TYPE_STATE.SEARCH_OR_CREATE, string.Empty);		
						}	
						else {
								// Without a team the random button only logs, while
								// OnTopicButtonAction shows the no-team alert.
								Debug.Log ("no tienes equipo");
						}
				}
		}

		public void OnTopicButtonAction (int n)
		{
				if (switcher.value == 0) {
						GameManager.GameType = GameManager.GAME_TYPE.SINGLE_GAME;
						QuestionManager.SelectTopic (n);
						rootApp.ChangeState (StateReferenceApp.TYPE_STATE.SEARCH_OR_CREATE, string.Empty);
				}	
				else if (switcher.value == 1) {
						if (UserManager.LocalUser.teamSelected != null && UserManager.LocalUser.teamSelected != string.Empty) {
								Debug.Log (UserManager.LocalUser.teamSelected);
								GameManager.GameType = GameManager.GAME_TYPE.TEAM_GAME;
								QuestionManager.SelectTopic (n);
								rootApp.ChangeState (StateReferenceApp.TYPE_STATE.SEARCH_OR_CREATE, string.Empty);		
						}	
						else {
								// Sets the error type first, then shows the alert popup state.
								ErrorManager.ErrorType = ErrorManager.ERROR_TYPE.NO_TEAM;
								rootApp.ShowPopupState (StateReferenceApp.POPUP_TYPE_STATE.POPUP_ALERT);
						}
				}
		}

		public void OnListGamesButtonAction ()
		{
				// The list always opens in single-game mode, matching
				// ListSingleGameState.Activate, which also starts on single games.
				GameManager.GameType = GameManager.GAME_TYPE.SINGLE_GAME;
				rootApp.ChangeState (StateReferenceApp.TYPE_STATE.LIST_SINGLE_GAME, string.Empty);
		}

		public void OnProfileButtonAction ()
		{
				ViQuizFlurry.ProfilePushed ();
				rootApp.ChangeState (StateReferenceApp.TYPE_STATE.PROFILE, string.Empty);
		}
}
