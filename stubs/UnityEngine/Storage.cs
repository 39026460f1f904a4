// Stand-in for Unity's PlayerPrefs (kept for the process, as the phone's storage) and Resources (the
// files under the Resources folder beside the output).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static string GetString(string key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is string ? (string)value : string.Empty;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static int GetInt(string key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
		}

		public static void DeleteAll()
		{
			values.Clear();
		}

		public static void Save()
		{
		}
	}

	/// <summary>
	/// A path names a file without its extension. A text file loads as a TextAsset, an image as a
	/// Texture, and a JSON file as a component (a prefab) whose fields it holds, e.g. an atlas.
	/// </summary>
	public static class Resources
	{
		private static readonly string[] imageExtensions = { ".png", ".jpg" };
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		private static string Root {
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load<Object>(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			string file = Find(path);
			return file == null ? null : (T)LoadFile(file, typeof(T));
		}

		/// <summary>
		/// The file at path, or every file below the folder at path.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string file = Find(path);
			if (file != null) {
				return new T[] { (T)LoadFile(file, typeof(T)) };
			}
			string folder = Path.Combine(Root, path);
			if (!Directory.Exists(folder)) {
				return new T[0];
			}
			return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => (T)LoadFile(f, typeof(T))).ToArray();
		}

		private static string Find(string path)
		{
			string folder = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(folder)) {
				return null;
			}
			string name = Path.GetFileName(path);
			return Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
		}

		private static Object LoadFile(string file, Type type)
		{
			string key = file + "|" + type.FullName;
			Object asset;
			if (loaded.TryGetValue(key, out asset)) {
				return asset;
			}
			string name = Path.GetFileNameWithoutExtension(file);
			if (typeof(Component).IsAssignableFrom(type)) {
				GameObject go = Engine.Prefab(new GameObject(name));
				asset = go.AddComponent(type);
				Fill(asset, File.ReadAllText(file));
			} else if (imageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant())) {
				asset = new Texture { name = name };
			} else {
				asset = new TextAsset { name = name, text = File.ReadAllText(file) };
			}
			loaded[key] = asset;
			return asset;
		}

		/// <summary>
		/// Sets the component's public fields from the JSON object, as Unity reads a prefab.
		/// </summary>
		private static void Fill(Object component, string json)
		{
			JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
			using (JsonDocument document = JsonDocument.Parse(json)) {
				foreach (JsonProperty property in document.RootElement.EnumerateObject()) {
					FieldInfo field = component.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public);
					if (field != null) {
						field.SetValue(component, JsonSerializer.Deserialize(property.Value.GetRawText(), field.FieldType, options));
					}
				}
			}
		}
	}
}
