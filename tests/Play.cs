using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the host's commands, as a player would, on a fresh phone and server.
/// </summary>
public static class Play
{
	/// <summary>
	/// A new phone and server; the app opens on the splash.
	/// </summary>
	public static string Fresh()
	{
		Debug.unityLogger.logEnabled = false;
		GameHost.StartFresh();
		return GameHost.Screen();
	}

	/// <summary>
	/// A new phone whose player has been through the tutorial before: the splash leads to the login.
	/// </summary>
	public static string AtLogin()
	{
		Fresh();
		PlayerPrefs.SetInt(AppPlayerPrefsFields.KEY_FIRST_INSTALL, 1);
		GameHost.Restart();
		return Do("wait 3");
	}

	/// <summary>
	/// Runs the commands in turn and gives the screen after the last.
	/// </summary>
	public static string Do(params string[] commands)
	{
		string screen = GameHost.Screen();
		foreach (string command in commands) {
			screen = GameHost.Execute(command);
		}
		return screen;
	}

	/// <summary>
	/// From the login screen: a new account with the first basic avatar; ends on the main menu.
	/// </summary>
	public static string SignUp(string user, string password = "secreto")
	{
		return Do("tap Register OnRegisterButtonAction", "type User " + user, "type Password " + password,
			"type RepeatPassword " + password, "type Email " + user + "@correo.es", "tap avatar_01 OnClick",
			"tap Send OnRegisterButtonAction");
	}

	/// <summary>
	/// From the main menu: out through My account; ends on the login screen.
	/// </summary>
	public static string LogOut()
	{
		return Do("tap Profile OnProfileButtonAction", "tap MyAccount OnMyAccountButtonAction", "tap Logout OnLogoutButtonAction");
	}
}
