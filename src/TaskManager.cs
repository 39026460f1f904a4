using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the server calls' waiting routines as coroutines on one object kept across scenes.
/// </summary>
public class TaskManager : MonoBehaviour {

	private static TaskManager instance;

	public static void Init() {
		if(instance == null) {
			GameObject taskManagerGO = new GameObject("TaskManager");
			DontDestroyOnLoad(taskManagerGO);
			instance = taskManagerGO.AddComponent<TaskManager>();
		}
	}

	public static void Launch(IEnumerator routine) {
		instance.StartCoroutine(routine);
	}
}
