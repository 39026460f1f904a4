// The host example: does Unity's part for the game (the player that runs the scripts); see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using Parse;
using UnityEngine;

/// <summary>
/// Does Unity's part for the game: builds the boot scene, registers the game's scenes, runs the
/// frame loop, and turns typed commands into taps, typing, waits and key presses.
/// </summary>
public static class GameHost
{
	private static bool scenesRegistered;

	/// <summary>
	/// The app opens: the boot scene is built and one frame runs, which loads the Login scene.
	/// </summary>
	public static void Start()
	{
		if (!scenesRegistered) {
			Scenes.Register();
			scenesRegistered = true;
		}
		Engine.Boot(Scenes.BuildBoot);
		Engine.Frame();
	}

	/// <summary>
	/// A new phone on a new server: empty storage, only the server's fixed rows, then the app opens.
	/// </summary>
	public static void StartFresh()
	{
		Close();
		PlayerPrefs.DeleteAll();
		ParseServer.Reset();
		Engine.Exceptions.Clear();
		Start();
	}

	public static void Quit()
	{
		Engine.Quit();
	}

	/// <summary>
	/// The app closed and opened again: its memory starts empty; the phone's storage and the server stay.
	/// </summary>
	public static void Restart()
	{
		Engine.Quit();
		Close();
		Start();
	}

	/// <summary>
	/// Every object goes, and the game's static fields (src and the global stand-ins) take their
	/// starting values again, as in a new process; the engine, the Parse server and PlayerPrefs stay.
	/// </summary>
	private static void Close()
	{
		Engine.Clear();
		foreach (Type type in typeof(RootApp).Assembly.GetTypes()) {
			if (type.Namespace != null || type.ContainsGenericParameters || type.Name.StartsWith("<Private")) {
				continue;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!field.IsLiteral && !field.IsInitOnly) {
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
			}
			if (type.TypeInitializer != null) {
				DynamicMethod rerun = new DynamicMethod(type.Name + "Init", null, Type.EmptyTypes, type, true);
				rerun.GetILGenerator().Emit(OpCodes.Call, type.TypeInitializer);
				rerun.GetILGenerator().Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}
	}

	/// <summary>
	/// Runs one command and gives the screen after it:
	/// tap OBJECT METHOD [ARG], type OBJECT TEXT, set OBJECT NUMBER, wait SECONDS, key KEYCODE,
	/// pause, resume, restart.
	/// </summary>
	public static string Execute(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (parts[0]) {
			case "tap":
				Tap(Find(parts[1]), parts[2]);
				Engine.Frame();
				break;
			case "type":
				Find(parts[1]).GetComponent<UIInput>().value = parts.Length > 2 ? parts[2] : string.Empty;
				Engine.Frame();
				break;
			case "set":
				Find(parts[1]).GetComponent<UISlider>().value = float.Parse(parts[2], CultureInfo.InvariantCulture);
				Engine.Frame();
				break;
			case "wait":
				Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
				break;
			case "key":
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
				break;
			case "pause":
				Engine.Pause(true);
				break;
			case "resume":
				Engine.Pause(false);
				break;
			case "restart":
				Restart();
				break;
			default:
				return "Unknown command: " + parts[0] + "\n" + Screen();
			}
		} catch (Exception e) {
			return e.Message + "\n" + Screen();
		}
		return Screen();
	}

	/// <summary>
	/// Calls a public method on the object's components, or else on its parents' (as a button
	/// notifies its screen).
	/// </summary>
	private static void Tap(GameObject go, string call)
	{
		string[] words = call.Split(new[] { ' ' }, 2);
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.enabled) {
			throw new InvalidOperationException(go.name + " can't be tapped now");
		}
		for (Transform t = go.transform; t != null; t = t.parent) {
			foreach (MonoBehaviour behaviour in t.gameObject.GetComponents<MonoBehaviour>()) {
				MethodInfo method = behaviour.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
					.FirstOrDefault(m => m.Name == words[0] && m.GetParameters().Length == words.Length - 1);
				if (method != null) {
					object[] args = words.Length > 1 ? new[] { Convert.ChangeType(words[1], method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : new object[0];
					try {
						method.Invoke(behaviour, args);
					} catch (TargetInvocationException e) {
						Engine.Exceptions.Add(e.InnerException);
						Console.Error.WriteLine("Exception: " + e.InnerException);
					}
					return;
				}
			}
		}
		throw new InvalidOperationException("No method " + call + " on " + go.name);
	}

	/// <summary>
	/// The visible object of that name: the N-th of its name with "NAME#N", as the screen lists them.
	/// </summary>
	public static GameObject Find(string name)
	{
		foreach (KeyValuePair<string, GameObject> item in Visible()) {
			if (item.Key == name || item.Key == name + "#1") {
				return item.Value;
			}
		}
		throw new InvalidOperationException("Nothing visible is named " + name);
	}

	/// <summary>
	/// The visible screen and popup, and each visible label's text, sprite's name, texture, input
	/// and slider under them, by the names that tap takes.
	/// </summary>
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, GameObject> item in Visible()) {
			GameObject go = item.Value;
			if (go.transform.parent == null) {
				bool popup = go.name == StateReferenceApp.POPUP_ALERT || go.name == StateReferenceApp.POPUP_ACHIEVEMENT;
				text.AppendLine("== " + item.Key + (popup ? " (popup)" : string.Empty) + " ==");
				continue;
			}
			string widgets = Describe(go);
			if (widgets != string.Empty) {
				int depth = 0;
				for (Transform t = go.transform.parent; t != null; t = t.parent) {
					depth++;
				}
				text.AppendLine(new string(' ', 2 * depth) + item.Key + widgets);
			}
		}
		return text.ToString();
	}

	private static string Describe(GameObject go)
	{
		string text = string.Empty;
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null && sprite.enabled) {
			text += " [" + sprite.spriteName + "]";
		}
		UITexture texture = go.GetComponent<UITexture>();
		if (texture != null && texture.enabled && texture.mainTexture != null) {
			text += " {" + texture.mainTexture.name + "}";
		}
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) {
			text += " <" + input.value + ">";
		}
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null) {
			text += " =" + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
		}
		UILabel label = go.GetComponent<UILabel>();
		if (label != null && label.enabled) {
			text += ": " + label.text;
		}
		return text;
	}

	private static List<KeyValuePair<string, GameObject>> Visible()
	{
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject go in Engine.Objects) {
			if (go.transform.parent == null && go.activeInHierarchy && go.GetComponent<StateApp>() != null) {
				Collect(go, found);
			}
		}
		Dictionary<string, int> total = found.GroupBy(go => go.name).ToDictionary(g => g.Key, g => g.Count());
		Dictionary<string, int> seen = new Dictionary<string, int>();
		List<KeyValuePair<string, GameObject>> named = new List<KeyValuePair<string, GameObject>>();
		foreach (GameObject go in found) {
			int n;
			seen[go.name] = n = (seen.ContainsKey(go.name) ? seen[go.name] : 0) + 1;
			named.Add(new KeyValuePair<string, GameObject>(total[go.name] > 1 ? go.name + "#" + n : go.name, go));
		}
		return named;
	}

	private static void Collect(GameObject go, List<GameObject> found)
	{
		found.Add(go);
		foreach (Transform child in go.transform) {
			if (child.gameObject.activeSelf) {
				Collect(child.gameObject, found);
			}
		}
	}
}
