using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the app's screens: each scene's StateManager registers its screen objects here, and
/// ChangeState hides the current one and shows the next, loading its scene first when asked.
/// Lives across scene loads.
/// </summary>
public class RootApp : MonoBehaviour {

	public static RootApp Instance;

	protected Dictionary<StateReferenceApp.TYPE_STATE, string> states;
	protected Dictionary<StateReferenceApp.POPUP_TYPE_STATE, string> popupStates;
	public StateReferenceApp.TYPE_STATE currentTypeState = StateReferenceApp.TYPE_STATE.SPLASH;

	private Dictionary<string, GameObject> statesGO = new Dictionary<string, GameObject>();
	private Dictionary<string, GameObject> popupStatesGO = new Dictionary<string, GameObject>();
	private GameObject currentPopupGO;
	private bool waitingLevel = false;

	/// <summary>
	/// True until the player leaves the tutorial through "I have an account" (KEY_FIRST_INSTALL = 1).
	/// </summary>
	public static bool FirstInstall {
		get { return PlayerPrefs.GetInt(AppPlayerPrefsFields.KEY_FIRST_INSTALL) != 1; }
	}

	private void Awake() {
		Instance = this;
		DontDestroyOnLoad(gameObject);
		InitRootApp();
	}

	protected virtual void InitRootApp() {}

	public void AddStateGO(GameObject stateGO) {
		statesGO[stateGO.name] = stateGO;
	}

	public void AddPopupStateGO(GameObject popupStateGO) {
		popupStatesGO[popupStateGO.name] = popupStateGO;
	}

	/// <summary>
	/// With an empty scene name the screen changes at once; with a scene name that scene loads and
	/// the screen opens once the scene's StateManager has registered it.
	/// </summary>
	public void ChangeState(StateReferenceApp.TYPE_STATE typeState, string sceneName) {
		if(sceneName == string.Empty) {
			GameObject currentGO;
			if(statesGO.TryGetValue(states[currentTypeState], out currentGO)) {
				currentGO.GetComponent<StateApp>().Desactivate();
				currentGO.SetActive(false);
			}
			currentTypeState = typeState;
			ActivateState();
		} else {
			currentTypeState = typeState;
			statesGO.Clear();
			popupStatesGO.Clear();
			currentPopupGO = null;
			waitingLevel = true;
			Application.LoadLevel(sceneName);
		}
	}

	/// <summary>
	/// Shows the popup over the current screen.
	/// </summary>
	public void ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE typePopupState) {
		currentPopupGO = popupStatesGO[popupStates[typePopupState]];
		currentPopupGO.SetActive(true);
		currentPopupGO.GetComponent<StateApp>().Activate();
	}

	public void HidePopupState() {
		if(currentPopupGO != null) {
			currentPopupGO.GetComponent<StateApp>().Desactivate();
			currentPopupGO.SetActive(false);
			currentPopupGO = null;
		}
	}

	private void OnLevelWasLoaded(int level) {
		if(waitingLevel) {
			waitingLevel = false;
			ActivateState();
		}
	}

	private void ActivateState() {
		GameObject stateGO = statesGO[states[currentTypeState]];
		stateGO.SetActive(true);
		stateGO.GetComponent<StateApp>().Activate();
	}
}
