// Stand-in for the Parse .NET client (ParseUser): accounts kept as "_User" rows of the in-memory server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse {
	/// <summary>
	/// A row of class "_User" with keys "username", "password" and "email".
	/// </summary>
	public class ParseUser : ParseObject {
		public ParseUser() : base("_User") {
		}

		/// <summary>
		/// The logged-in user, or null.
		/// </summary>
		public static ParseUser CurrentUser { get; internal set; }

		/// <summary>
		/// The token of the session that sign-up or log-in opened; BecomeAsync logs in with it again.
		/// </summary>
		public string SessionToken { get; private set; }

		public static ParseQuery<ParseUser> Query {
			get { return new ParseQuery<ParseUser>("_User"); }
		}

		public string Username {
			get { return GetString("username"); }
			set { this["username"] = value; }
		}

		public string Password {
			get { return GetString("password"); }
			set { this["password"] = value; }
		}

		public string Email {
			get { return GetString("email"); }
			set { this["email"] = value; }
		}

		/// <summary>
		/// Saves this new account and makes it CurrentUser; faults on an empty or taken username or an empty password.
		/// </summary>
		public Task SignUpAsync() {
			try {
				lock (ParseServer.Sync) {
					if (string.IsNullOrEmpty(Username)) {
						throw new ParseException("Cannot sign up user with an empty name.");
					}
					if (string.IsNullOrEmpty(Password)) {
						throw new ParseException("Cannot sign up user with an empty password.");
					}
					if (ParseServer.UsernameTaken(Username, ObjectId)) {
						throw new ParseException("Username " + Username + " is already taken.");
					}
					ParseServer.Save(this, new HashSet<ParseObject>());
					values.Remove("password");
					SessionToken = ParseServer.NewSession(ObjectId);
					CurrentUser = this;
				}
				return Task.CompletedTask;
			} catch (Exception e) {
				return Task.FromException(e);
			}
		}

		/// <summary>
		/// CurrentUser becomes a fresh copy of the matching row; faults on an unknown username or a wrong password.
		/// </summary>
		public static Task<ParseUser> LogInAsync(string username, string password) {
			lock (ParseServer.Sync) {
				foreach (KeyValuePair<string, Dictionary<string, object>> row in ParseServer.Table("_User")) {
					object name, stored;
					if (username != null && row.Value.TryGetValue("username", out name) && Equals(name, username)) {
						if (password == null || !row.Value.TryGetValue("password", out stored) || !Equals(stored, password)) {
							break;
						}
						ParseUser user = (ParseUser)ParseServer.Materialize("_User", row.Key, row.Value, null);
						user.SessionToken = ParseServer.NewSession(row.Key);
						CurrentUser = user;
						return Task.FromResult(user);
					}
				}
			}
			return Task.FromException<ParseUser>(new ParseException("Invalid username/password."));
		}

		/// <summary>
		/// CurrentUser becomes a fresh copy of the session's user; faults on an unknown or expired session.
		/// </summary>
		public static Task<ParseUser> BecomeAsync(string sessionToken) {
			lock (ParseServer.Sync) {
				foreach (Dictionary<string, object> session in ParseServer.Table("_Session").Values) {
					if (Equals(session["sessionToken"], sessionToken) && (DateTime)session["expiresAt"] > DateTime.Now) {
						string userId = ((ParsePointer)session["user"]).ObjectId;
						ParseUser user = (ParseUser)ParseServer.Materialize("_User", userId, ParseServer.Table("_User")[userId], null);
						user.SessionToken = sessionToken;
						CurrentUser = user;
						return Task.FromResult(user);
					}
				}
			}
			return Task.FromException<ParseUser>(new ParseException("Invalid session token."));
		}

		/// <summary>
		/// Ends the current user's session on the server.
		/// </summary>
		public static void LogOut() {
			lock (ParseServer.Sync) {
				Dictionary<string, Dictionary<string, object>> sessions = ParseServer.Table("_Session");
				foreach (string id in sessions.Keys.Where(id => CurrentUser != null && Equals(sessions[id]["sessionToken"], CurrentUser.SessionToken)).ToList()) {
					sessions.Remove(id);
				}
			}
			CurrentUser = null;
		}

		/// <summary>
		/// Completes (sending nothing) when a user has this email; faults otherwise.
		/// </summary>
		public static Task RequestPasswordResetAsync(string email) {
			lock (ParseServer.Sync) {
				if (!string.IsNullOrEmpty(email)
					&& ParseServer.Table("_User").Values.Any(r => r.TryGetValue("email", out object e) && Equals(e, email))) {
					return Task.CompletedTask;
				}
			}
			return Task.FromException(new ParseException("No user found with email " + email + "."));
		}
	}
}
