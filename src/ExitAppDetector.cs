/*
 * Persists across scenes; saves PlayerPrefs and reports the RootApp state to ViQuizFlurry on quit
 * or pause.
 */
using UnityEngine;

public class ExitAppDetector : MonoBehaviour {
	void Awake(){
		DontDestroyOnLoad(gameObject);
	}
	    
	void OnApplicationQuit(){
		PlayerPrefs.Save();
		ViQuizFlurry.ExitApp(RootApp.Instance.currentTypeState);	
	}

	void OnApplicationPause(bool paused){
		PlayerPrefs.Save();
		if(paused)
			ViQuizFlurry.ExitApp(RootApp.Instance.currentTypeState);
	}
	
	
}
