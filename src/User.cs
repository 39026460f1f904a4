/*
 * Wraps a ParseUser and mirrors four extra columns (avatar, team, teams created, ghost flag) into
 * plain fields. The ParseUser constructor copies those fields in, and only FillParseUser writes
 * them back. Username, ObjectId and Email read straight from the wrapped object.
 */
using Parse;
using UnityEngine;

public class User
{	
	public static readonly string AVATAR_SELECTED_COLUMN = "avatar_selected";
	public static readonly string TEAM_SELECTED_COLUMN = "team_selected";
	public static readonly string TOTALS_TEAM_CREATED_COLUMN = "totals_team_created";
	public static readonly string IS_GHOST_COLUMN = "isGhost";

	private ParseUser parseUser;
	public string avatarSelected;
	public string teamSelected;
	public int totalsTeamCreated;
	public bool isGhost;

	public string Username {
		get {
			return parseUser.Username;
		}
		set  {
			this.parseUser.Username = value;
		}
	}
	
	public string ObjectId {
		get {
			return parseUser.ObjectId;
		}
	}
	
	public string Email {
		get {
			return parseUser.Email;
		}
	}
	
	/// <summary>
	/// Decided by comparing ObjectId with the two AppGhost ids, independently of the isGhost field.
	/// </summary>
	public bool IsGhostUser{
		get {
			return this.ObjectId == AppGhost.GHOST_ID1 || this.ObjectId == AppGhost.GHOST_ID2;
		}
	}
	
	//Para sincronizacion con Parse
	public User() {
		parseUser = new ParseUser ();
	}

	/// <summary>
	/// Carries only an id, which is enough to stand for an existing user.
	/// </summary>
	public User(string id) {
		parseUser = new ParseUser ();
		parseUser.ObjectId = id;
	}

	//Para registrar a nuevo usuario
	public User (string username, string password, string email, string avatarName){
		this.parseUser = new ParseUser (){ Username = username, Password = password, Email = email };
		this.avatarSelected = avatarName;
		this.totalsTeamCreated = 0;
		this.isGhost = false;
	}
	
	public User (ParseUser newParseUser){
		parseUser = newParseUser;
		// Each column is copied only when present; a missing one leaves its field at the default
		// of null, 0 or false.
		if (newParseUser.ContainsKey (AVATAR_SELECTED_COLUMN)) {
			avatarSelected = newParseUser.Get<string> (AVATAR_SELECTED_COLUMN);
		}
		if (newParseUser.ContainsKey (TEAM_SELECTED_COLUMN)) {
			teamSelected = newParseUser.Get<string> (TEAM_SELECTED_COLUMN);
		}
		if (newParseUser.ContainsKey (TOTALS_TEAM_CREATED_COLUMN)) {
			totalsTeamCreated = newParseUser.Get<int> (TOTALS_TEAM_CREATED_COLUMN);
		}
		if (newParseUser.ContainsKey (IS_GHOST_COLUMN)) {
			isGhost = newParseUser.Get<bool> (IS_GHOST_COLUMN);
		}
	}
	
	public ParseUser FillParseUser(){
		Debug.Log ("Relleno ParseUser: " + this.avatarSelected + ", " + this.teamSelected + ", " + this.totalsTeamCreated);

		parseUser [AVATAR_SELECTED_COLUMN] = this.avatarSelected;
		parseUser [TEAM_SELECTED_COLUMN] = this.teamSelected;
		parseUser [TOTALS_TEAM_CREATED_COLUMN] = this.totalsTeamCreated;
		parseUser [IS_GHOST_COLUMN] = this.isGhost;

		return parseUser;
	}
	
	/// <summary>
	/// A fresh ParseUser holding only the id, so it can be stored as a reference without this
	/// user's other fields; UserGameState uses it for its user column.
	/// </summary>
	public ParseUser FillEmptyParseUser(){
		return new ParseUser (){ ObjectId = this.parseUser.ObjectId };
	}
	
	public void UpdateParseUser(){
		// The save task is neither awaited nor checked, so this method reports no failure.
		this.parseUser.SaveAsync ();
	}
}
