// Stand-in for Unity's player loop, scene loading and Application: the frame loop that a host drives.
// One frame is one fixed step of Time.fixedDeltaTime of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the scripts as Unity does: Awake when an object is first active, Start before its first
	/// update, FixedUpdate, Update, Invoke, coroutines and LateUpdate each frame, then the objects
	/// destroyed during the frame go and a requested scene loads.
	/// </summary>
	public static class Engine
	{
		private class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public double due;
		}

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<GameObject> waiting = new List<GameObject>();
		private static readonly List<Object> toDestroy = new List<Object>();
		private static readonly List<Invocation> invocations = new List<Invocation>();
		private static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly List<string> sceneNames = new List<string>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static int building;
		internal static double now;
		internal static string levelToLoad;

		/// <summary>
		/// Exceptions thrown by scripts; as in Unity they are logged and the frame goes on.
		/// </summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>
		/// The live objects of the loaded scenes, in the order they were made.
		/// </summary>
		public static IList<GameObject> Objects {
			get { return objects.FindAll(go => !go.destroyed).AsReadOnly(); }
		}

		/// <summary>
		/// Registers a scene under its name: the build makes its objects, as Unity reads a scene file.
		/// </summary>
		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) {
				sceneNames.Add(name);
			}
			scenes[name] = build;
		}

		/// <summary>
		/// Builds the first scene; its scripts wake once all of its objects exist.
		/// </summary>
		public static void Boot(Action build)
		{
			Build(build);
		}

		/// <summary>
		/// Takes an object tree out of the scene, as a prefab asset: it gets no messages and is only copied.
		/// </summary>
		public static GameObject Prefab(GameObject root)
		{
			root.asset = true;
			objects.Remove(root);
			waiting.Remove(root);
			foreach (Transform child in root.transform) {
				Prefab(child.gameObject);
			}
			return root;
		}

		public static void Frame()
		{
			now += Time.fixedDeltaTime;
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (!behaviour.started && behaviour.enabled) {
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			Broadcast("FixedUpdate", true);
			Broadcast("Update", true);
			RunInvocations();
			RunRoutines();
			Broadcast("LateUpdate", true);
			foreach (Object obj in toDestroy.ToArray()) {
				DestroyNow(obj);
			}
			toDestroy.Clear();
			if (levelToLoad != null) {
				LoadLevelNow();
			}
		}

		/// <summary>
		/// Runs frames for that many seconds of game time.
		/// </summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
			for (int i = 0; i < frames; i++) {
				Frame();
			}
		}

		/// <summary>
		/// Input.GetKeyDown(key) is true during the one frame this runs.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
			try {
				Frame();
			} finally {
				keysDown.Clear();
			}
		}

		public static void Pause(bool paused)
		{
			Broadcast("OnApplicationPause", false, paused);
		}

		public static void Quit()
		{
			Broadcast("OnApplicationQuit", false);
		}

		/// <summary>
		/// Destroys every object, kept ones too, and drops pending calls: the app is closed.
		/// </summary>
		public static void Clear()
		{
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null) {
					DestroyNow(go);
				}
			}
			objects.Clear();
			waiting.Clear();
			toDestroy.Clear();
			invocations.Clear();
			routines.Clear();
			levelToLoad = null;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (building > 0) {
				waiting.Add(go);
			}
		}

		/// <summary>
		/// Makes objects whose scripts wake only once the whole build exists.
		/// </summary>
		internal static void Build(Action build)
		{
			building++;
			try {
				build();
			} finally {
				building--;
			}
			if (building == 0) {
				foreach (GameObject go in waiting.ToArray()) {
					Awaken(go);
				}
				waiting.Clear();
			}
		}

		internal static void Awaken(GameObject go)
		{
			if (building > 0) {
				if (!waiting.Contains(go) && !go.asset) {
					waiting.Add(go);
				}
				return;
			}
			if (!go.asset && go.activeInHierarchy) {
				Wake(go);
			}
		}

		private static void Wake(GameObject go)
		{
			if (!go.activeSelf || go.destroyed) {
				return;
			}
			foreach (Component component in go.components.ToArray()) {
				if (!component.awoken) {
					component.awoken = true;
					Send(component, "Awake");
				}
			}
			foreach (Transform child in go.transform) {
				Wake(child.gameObject);
			}
		}

		internal static void DestroyAtEndOfFrame(Object obj)
		{
			if (!toDestroy.Contains(obj)) {
				toDestroy.Add(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null) {
				Component component = (Component)obj;
				component.gameObject.components.Remove(component);
				component.destroyed = true;
				return;
			}
			foreach (Transform child in go.transform) {
				DestroyNow(child.gameObject);
			}
			go.transform.SetParent(null);
			foreach (Component component in go.components) {
				component.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		private static void LoadLevelNow()
		{
			string name = levelToLoad;
			levelToLoad = null;
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null && !go.kept) {
					DestroyNow(go);
				}
			}
			Build(scenes[name]);
			Broadcast("OnLevelWasLoaded", false, sceneNames.IndexOf(name));
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float seconds)
		{
			invocations.Add(new Invocation { target = target, method = method, due = now + seconds });
		}

		private static void RunInvocations()
		{
			List<Invocation> due = invocations.FindAll(i => i.due <= now + 1e-6);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (Invocation invocation in due) {
				invocations.Remove(invocation);
				if (!invocation.target.destroyed) {
					Send(invocation.target, invocation.method);
				}
			}
		}

		internal static void AddRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (Step(routine)) {
				routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
			}
		}

		/// <summary>
		/// A routine stops with its object; each frame it runs on to its next yield.
		/// </summary>
		private static void RunRoutines()
		{
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> routine in routines.ToArray()) {
				if (routine.Key.destroyed || !routine.Key.gameObject.activeInHierarchy || !Step(routine.Value)) {
					routines.Remove(routine);
				}
			}
		}

		/// <summary>
		/// False once the routine has ended.
		/// </summary>
		private static bool Step(IEnumerator routine)
		{
			try {
				return routine.MoveNext();
			} catch (Exception e) {
				Report(e);
				return false;
			}
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				if (go.activeInHierarchy) {
					foreach (Component component in go.components) {
						MonoBehaviour behaviour = component as MonoBehaviour;
						if (behaviour != null && behaviour.awoken) {
							list.Add(behaviour);
						}
					}
				}
			}
			return list;
		}

		private static void Broadcast(string message, bool onlyEnabled, params object[] args)
		{
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy && (!onlyEnabled || behaviour.enabled && behaviour.started)) {
					Send(behaviour, message, args);
				}
			}
		}

		/// <summary>
		/// Calls a script's message by name, private ones too, as Unity finds them.
		/// </summary>
		internal static void Send(Component target, string message, params object[] args)
		{
			Type type = target.GetType();
			string key = type.FullName + ":" + message + ":" + args.Length;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				for (Type t = type; t != null && method == null; t = t.BaseType) {
					foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (candidate.Name == message && candidate.GetParameters().Length == args.Length) {
							method = candidate;
						}
					}
				}
				methods[key] = method;
			}
			if (method == null) {
				return;
			}
			try {
				method.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			}
		}

		private static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}
	}

	/// <summary>
	/// Scene loading: Application.LoadLevel loads the named scene at the end of the frame.
	/// </summary>
	public static class Application
	{
		public static void LoadLevel(string name)
		{
			Engine.levelToLoad = name;
		}
	}

	public static class Time
	{
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keysDown.Contains(key);
		}
	}
}
