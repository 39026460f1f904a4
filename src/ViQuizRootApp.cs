/*
 * Supplies RootApp's app-specific startup. It runs the TaskManager, ViQuizFlurry and
 * LocalizationApp initializers, then fills the base class's two tables mapping state type to state
 * name. Only after that does it ask RootApp to change to the current state within the login scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class ViQuizRootApp : RootApp {

	//////////////////////////////////////////
	// MARK: INITIALIZING
	//////////////////////////////////////////
	protected override void InitRootApp() {
		TaskManager.Init();
		ViQuizFlurry.Init();
		LocalizationApp.InitLocalizationApp();
		
		// Fresh dictionaries replace any earlier ones, so a repeated initialization cannot hit
		// duplicate keys left from a previous run.
		states = new Dictionary<StateReferenceApp.TYPE_STATE, string>();
		popupStates = new Dictionary<StateReferenceApp.POPUP_TYPE_STATE, string>();
		//Primer State; Por defecto 
		states.Add(StateReferenceApp.TYPE_STATE.SPLASH, StateReferenceApp.SPLASH);
		// Dictionary.Add throws ArgumentException when a key is added twice, so each type may
		// appear only once in this list.
		states.Add(StateReferenceApp.TYPE_STATE.LOGIN, StateReferenceApp.LOGIN);
		states.Add(StateReferenceApp.TYPE_STATE.RESET_PASSWORD, StateReferenceApp.RESET_PASSWORD);
		states.Add(StateReferenceApp.TYPE_STATE.REGISTER, StateReferenceApp.REGISTER);
		states.Add(StateReferenceApp.TYPE_STATE.MAIN_MENU, StateReferenceApp.MAIN_MENU);
		states.Add(StateReferenceApp.TYPE_STATE.MY_ACCOUNT, StateReferenceApp.MY_ACCOUNT);
		states.Add(StateReferenceApp.TYPE_STATE.MY_TEAM, StateReferenceApp.MY_TEAM);
		states.Add(StateReferenceApp.TYPE_STATE.NEW_TEAM, StateReferenceApp.NEW_TEAM);
		states.Add(StateReferenceApp.TYPE_STATE.RANKING, StateReferenceApp.RANKING);
		states.Add(StateReferenceApp.TYPE_STATE.ACHIEVEMENTS, StateReferenceApp.ACHIEVEMENTS);
		states.Add(StateReferenceApp.TYPE_STATE.LIST_SINGLE_GAME, StateReferenceApp.LIST_SINGLE_GAME);
		states.Add(StateReferenceApp.TYPE_STATE.SEARCH_OR_CREATE, StateReferenceApp.SEARCH_OR_CREATE);
		states.Add(StateReferenceApp.TYPE_STATE.GAME_ANSWER_CORRECT, StateReferenceApp.GAME_ANSWER_CORRECT);
		states.Add(StateReferenceApp.TYPE_STATE.GAME_IMAGE_CORRECT, StateReferenceApp.GAME_IMAGE_CORRECT);
		states.Add(StateReferenceApp.TYPE_STATE.GAME_TOUCH_ANSWER_CORRECT, StateReferenceApp.GAME_TOUCH_ANSWER_CORRECT);
		states.Add(StateReferenceApp.TYPE_STATE.GAME_SAVING, StateReferenceApp.GAME_SAVING);
		states.Add(StateReferenceApp.TYPE_STATE.SINGLE_GAME_REVIEW, StateReferenceApp.SINGLE_GAME_REVIEW);
		states.Add(StateReferenceApp.TYPE_STATE.RESULT_GAME, StateReferenceApp.RESULT_GAME);
		states.Add(StateReferenceApp.TYPE_STATE.PROFILE, StateReferenceApp.PROFILE);
		states.Add(StateReferenceApp.TYPE_STATE.TUTORIAL, StateReferenceApp.TUTORIAL);
		states.Add(StateReferenceApp.TYPE_STATE.TUTORIAL_END, StateReferenceApp.TUTORIAL_END);
		states.Add(StateReferenceApp.TYPE_STATE.CREDIT, StateReferenceApp.CREDIT);
		
		// POPUPS
		popupStates.Add(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ALERT, StateReferenceApp.POPUP_ALERT);
		// POPUP_OPTIONS is left out, as are LIST_TEAM_GAME, DID_YOU_KNOW and TEAM_GAME_REVIEW
		// above, because their names are empty.
		popupStates.Add(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ACHIEVEMENT, StateReferenceApp.POPUP_ACHIEVEMENT);
		
		// Runs last, once both tables are filled; currentTypeState comes from RootApp and is not
		// set here.
		ChangeState(currentTypeState, AppScenes.SCENE_LOGIN);
	}



}
