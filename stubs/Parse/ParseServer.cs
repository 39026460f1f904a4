// Stand-in for the Parse backend (the hosted server behind the Parse .NET client): an in-memory server inside the process, the game's backend.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Parse {
	/// <summary>
	/// The rows of every class, kept in memory. All access goes through one lock.
	/// </summary>
	public static class ParseServer {
		internal static readonly object Sync = new object();

		// className -> objectId -> key -> stored value (scalars, ParsePointer, List<object>).
		private static readonly Dictionary<string, Dictionary<string, Dictionary<string, object>>> tables =
			new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();

		private const string IdChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		/// <summary>
		/// While true the server can't be reached, as with the phone offline: saves and queries fail.
		/// </summary>
		public static bool Offline;

		static ParseServer() {
			Reset();
		}

		/// <summary>
		/// Clears every row, logs out, and seeds the fixed rows: the two ghost users, their teams and statistics.
		/// </summary>
		public static void Reset() {
			lock (Sync) {
				tables.Clear();
				Offline = false;
				ParseUser.CurrentUser = null;
				SeedGhost(AppGhost.GHOST_ID1, "Phantom", AppGhost.GHOST1_TEAM, "AvatarsBasics.avatar_01");
				SeedGhost(AppGhost.GHOST_ID2, "Ghostier", AppGhost.GHOST2_TEAM, "AvatarsBasics.avatar_02");
			}
		}

		/// <summary>
		/// Copies of the rows of a class, each with its "objectId"; pointers come back as bare instances.
		/// </summary>
		public static List<Dictionary<string, object>> Rows(string className) {
			lock (Sync) {
				List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
				foreach (KeyValuePair<string, Dictionary<string, object>> row in Table(className)) {
					Dictionary<string, object> copy = new Dictionary<string, object>();
					copy["objectId"] = row.Key;
					foreach (KeyValuePair<string, object> kv in row.Value) {
						copy[kv.Key] = ToInstance(kv.Value, null, null);
					}
					result.Add(copy);
				}
				return result;
			}
		}

		/// <summary>
		/// Writes one key of an existing row directly (e.g. to age a match). Throws if the row doesn't exist.
		/// </summary>
		public static void Set(string className, string objectId, string key, object value) {
			lock (Sync) {
				Dictionary<string, object> row;
				if (objectId == null || !Table(className).TryGetValue(objectId, out row)) {
					throw new KeyNotFoundException("No " + className + " row with id " + objectId);
				}
				row[key] = ToStored(value);
			}
		}

		private static void SeedGhost(string id, string username, string team, string avatar) {
			Table("_User")[id] = new Dictionary<string, object> {
				{ "username", username },
				{ "isGhost", true },
				{ "team_selected", team },
				{ "avatar_selected", avatar },
				{ "totals_team_created", 0 }
			};
			Table("Team")[NewId()] = new Dictionary<string, object> {
				{ "team_name", team },
				{ "games_win", 0 }
			};
			Table("UserStatistics")[NewId()] = new Dictionary<string, object> {
				{ "user", new ParsePointer("_User", id) },
				{ "total_all_games_win", 0 },
				{ "total_single_games_win", 0 },
				{ "total_team_games_win", 0 },
				{ "topics_game_win", new List<object>() },
				{ "total_answers", 0 },
				{ "total_answers_correct", 0 },
				{ "percentage_correct", 0f },
				{ "best_speed_answer", int.MaxValue }
			};
		}

		internal static Dictionary<string, Dictionary<string, object>> Table(string className) {
			Dictionary<string, Dictionary<string, object>> table;
			if (!tables.TryGetValue(className, out table)) {
				table = new Dictionary<string, Dictionary<string, object>>();
				tables[className] = table;
			}
			return table;
		}

		internal static string NewId() {
			while (true) {
				char[] chars = new char[10];
				for (int i = 0; i < chars.Length; i++) {
					chars[i] = IdChars[Random.Shared.Next(IdChars.Length)];
				}
				string id = new string(chars);
				if (!tables.Values.Any(t => t.ContainsKey(id))) {
					return id;
				}
			}
		}

		internal static void CheckOnline() {
			if (Offline) {
				throw new ParseException("The connection to the server failed.");
			}
		}

		/// <summary>
		/// Opens a session for the user, a "_Session" row valid for a year, and gives its token. Caller holds the lock.
		/// </summary>
		internal static string NewSession(string userId) {
			string token = "r:" + NewId() + NewId();
			Table("_Session")[NewId()] = new Dictionary<string, object> {
				{ "sessionToken", token },
				{ "user", new ParsePointer("_User", userId) },
				{ "expiresAt", DateTime.Now.AddYears(1) }
			};
			return token;
		}

		internal static bool UsernameTaken(string username, string exceptId) {
			return Table("_User").Any(r => r.Key != exceptId
				&& r.Value.TryGetValue("username", out object u) && Equals(u, username));
		}

		/// <summary>
		/// Saves nested objects first, then writes the dirty keys of obj into its row. Caller holds the lock.
		/// </summary>
		internal static void Save(ParseObject obj, HashSet<ParseObject> visited) {
			if (!visited.Add(obj)) {
				return;
			}
			foreach (object value in obj.values.Values) {
				SaveNested(value, visited);
			}
			if (obj.ObjectId != null && obj.dirtyKeys.Count == 0) {
				return;
			}
			if (obj.ClassName == "_User" && obj.dirtyKeys.Contains("username")) {
				string username = obj.values["username"] as string;
				if (UsernameTaken(username, obj.ObjectId)) {
					throw new ParseException("Username " + username + " is already taken.");
				}
			}
			Dictionary<string, Dictionary<string, object>> table = Table(obj.ClassName);
			if (obj.ObjectId == null) {
				obj.ObjectId = NewId();
			}
			Dictionary<string, object> row;
			if (!table.TryGetValue(obj.ObjectId, out row)) {
				row = new Dictionary<string, object>();
				table[obj.ObjectId] = row;
			}
			foreach (string key in obj.dirtyKeys) {
				row[key] = ToStored(obj.values[key]);
			}
			obj.dirtyKeys.Clear();
		}

		private static void SaveNested(object value, HashSet<ParseObject> visited) {
			if (value is ParseObject po) {
				Save(po, visited);
			} else if (value is IEnumerable list && !(value is string)) {
				foreach (object item in list) {
					SaveNested(item, visited);
				}
			}
		}

		/// <summary>
		/// A value as the server keeps it: objects become pointers, lists become copies.
		/// </summary>
		internal static object ToStored(object value) {
			if (value is ParseObject po) {
				return new ParsePointer(po.ClassName, po.ObjectId);
			}
			if (value is IEnumerable list && !(value is string)) {
				return list.Cast<object>().Select(ToStored).ToList();
			}
			return value;
		}

		/// <summary>
		/// A stored value as a client sees it; a pointer at an included path is filled from its row.
		/// </summary>
		internal static object ToInstance(object stored, string path, ICollection<string> includes) {
			if (stored is ParsePointer p) {
				ParseObject obj = NewInstance(p.ClassName);
				obj.ObjectId = p.ObjectId;
				Dictionary<string, object> row;
				if (IsIncluded(path, includes) && p.ObjectId != null && Table(p.ClassName).TryGetValue(p.ObjectId, out row)) {
					Fill(obj, row, path, includes);
				}
				return obj;
			}
			if (stored is List<object> list) {
				return list.Select(item => ToInstance(item, null, null)).ToList();
			}
			return stored;
		}

		/// <summary>
		/// A new instance holding a row's data (never the password). Caller holds the lock.
		/// </summary>
		internal static ParseObject Materialize(string className, string objectId, Dictionary<string, object> row, ICollection<string> includes) {
			ParseObject obj = NewInstance(className);
			obj.ObjectId = objectId;
			Fill(obj, row, null, includes);
			return obj;
		}

		private static void Fill(ParseObject obj, Dictionary<string, object> row, string prefix, ICollection<string> includes) {
			foreach (KeyValuePair<string, object> kv in row) {
				if (obj.ClassName == "_User" && kv.Key == "password") {
					continue;
				}
				string path = prefix == null ? kv.Key : prefix + "." + kv.Key;
				obj.values[kv.Key] = ToInstance(kv.Value, path, includes);
			}
		}

		private static bool IsIncluded(string path, ICollection<string> includes) {
			return path != null && includes != null && includes.Any(i => i == path || i.StartsWith(path + ".", StringComparison.Ordinal));
		}

		private static ParseObject NewInstance(string className) {
			return className == "_User" ? new ParseUser() : new ParseObject(className);
		}

		internal static bool IsNumber(object value) {
			if (value == null || value is Enum) {
				return false;
			}
			TypeCode code = Type.GetTypeCode(value.GetType());
			return code >= TypeCode.SByte && code <= TypeCode.Decimal;
		}
	}

	/// <summary>
	/// A stored reference to another row.
	/// </summary>
	internal sealed class ParsePointer {
		public readonly string ClassName;
		public readonly string ObjectId;

		public ParsePointer(string className, string objectId) {
			ClassName = className;
			ObjectId = objectId;
		}
	}
}
