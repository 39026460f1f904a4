// Stand-in for the Parse .NET client (ParseObject): an in-memory server inside the process, the game's backend.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Parse {
	/// <summary>
	/// One row of a class: its keys and values, and the keys set since it was created or fetched.
	/// </summary>
	public class ParseObject {
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal readonly HashSet<string> dirtyKeys = new HashSet<string>();

		public ParseObject(string className) {
			ClassName = className;
		}

		public string ClassName { get; private set; }

		/// <summary>
		/// Null until saved or fetched.
		/// </summary>
		public string ObjectId { get; set; }

		/// <summary>
		/// Getting a missing key throws KeyNotFoundException; setting marks the key for the next save.
		/// </summary>
		public object this[string key] {
			get {
				object value;
				if (!values.TryGetValue(key, out value)) {
					throw new KeyNotFoundException("Key " + key + " not found in " + ClassName);
				}
				return value;
			}
			set {
				values[key] = value;
				dirtyKeys.Add(key);
			}
		}

		public bool ContainsKey(string key) {
			return values.ContainsKey(key);
		}

		/// <summary>
		/// The value as T: numbers are converted, lists of strings copied. Throws KeyNotFoundException on a missing key.
		/// </summary>
		public T Get<T>(string key) {
			object value = this[key];
			if (value == null) {
				return default(T);
			}
			if ((typeof(T) == typeof(IList<string>) || typeof(T) == typeof(List<string>))
				&& value is IEnumerable list && !(value is string)) {
				List<string> copy = list.Cast<object>().Select(x => x == null ? null : Convert.ToString(x, CultureInfo.InvariantCulture)).ToList();
				return (T)(object)copy;
			}
			if (value is T typed) {
				return typed;
			}
			TypeCode target = Type.GetTypeCode(typeof(T));
			if (ParseServer.IsNumber(value) && !typeof(T).IsEnum && target >= TypeCode.SByte && target <= TypeCode.Decimal) {
				return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
			}
			return (T)value;
		}

		/// <summary>
		/// Writes the keys set on this instance (saving nested objects first); faults if the server refuses.
		/// </summary>
		public Task SaveAsync() {
			try {
				lock (ParseServer.Sync) {
					ParseServer.CheckOnline();
					ParseServer.Save(this, new HashSet<ParseObject>());
				}
				return Task.CompletedTask;
			} catch (Exception e) {
				return Task.FromException(e);
			}
		}

		public static ParseQuery<ParseObject> GetQuery(string className) {
			return new ParseQuery<ParseObject>(className);
		}

		internal string GetString(string key) {
			object value;
			return values.TryGetValue(key, out value) ? value as string : null;
		}
	}
}
