/*
 * Walks through the first-launch tutorial, registration, login, the saved login, password reset
 * and log out. Each step is checked through the screen text and popups, PlayerPrefs, the _User,
 * _Session and UserStatistics rows, and the analytics events. AssertPopup matches whole title and
 * description lines, and StatisticsOf finds the one statistics row that points at a user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

public class LoginTests
{
	[Fact]
	public void FirstLaunchShowsTheTutorialPagesAfterTheSplashThenOnNext()
	{
		// A fresh start has no saved login, so the tutorial path runs.
		Play.Fresh();

		// After the splash the tutorial image shows without a Next button, and the first question
		// has already been loaded.
		string screen = Play.Do("wait 3");
		Assert.Contains("TutorialSplash [tutorial_splash]", screen);
		Assert.DoesNotContain("Next", screen);
		Assert.NotNull(GameManager.Question01);
		Assert.Contains("TutorialPage1 [tutorial_01]", Play.Do("wait 5"));
		Assert.Contains("TutorialPage2 [tutorial_02]", Play.Do("tap Next OnNextButtonAction"));
		Assert.Contains("TutorialPage3 [tutorial_03]", Play.Do("tap Next OnNextButtonAction"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RegisterRefusesEachBadFormWithItsOwnPopup()
	{
		Play.AtLogin();
		Play.Do("tap Register OnRegisterButtonAction", "type User ana", "type Password clave", "type Email ana@correo.es");

		// RepeatPassword is still empty, so the form is refused as incomplete.
		AssertPopup(Play.Do("tap Send OnRegisterButtonAction"), "Campos vacíos", "Rellena todos los campos para continuar.");
		Play.Do("tap OK OnOkButtonAction", "type RepeatPassword otra");
		// The two passwords differ.
		AssertPopup(Play.Do("tap Send OnRegisterButtonAction"), "Contraseñas distintas", "Las contraseñas no coinciden.");
		Play.Do("tap OK OnOkButtonAction", "type RepeatPassword clave");
		// No avatar has been chosen yet.
		AssertPopup(Play.Do("tap Send OnRegisterButtonAction"), "Falta el avatar", "Elige un avatar para continuar.");
		// With the form complete, the server refuses the name Phantom and the generic registration
		// popup appears.
		Play.Do("tap OK OnOkButtonAction", "tap avatar_02 OnClick", "type User Phantom");
		AssertPopup(Play.Do("tap Send OnRegisterButtonAction"),
			"Error de registro", "No se ha podido completar el registro; es posible que ese usuario ya exista.");

		string screen = Play.Do("tap OK OnOkButtonAction");
		Assert.StartsWith("== RegisterState ==", screen);
		Assert.DoesNotContain("PopupErrorState", screen);
		// The two users on the server are the ones that were there before; no user was added and
		// nobody is logged in.
		Assert.Equal(2, ParseServer.Rows("_User").Count);
		Assert.Null(UserManager.LocalUser);
		Assert.Empty(FlurryAnalytics.Instance().events);
	}

	[Fact]
	public void RegisterCreatesTheUserWithAvatarAndStatisticsAndOpensTheMainMenu()
	{
		Play.AtLogin();
		string screen = Play.SignUp("ana");

		Assert.StartsWith("== MainMenuState ==", screen);
		Dictionary<string, object> user = ParseServer.Rows("_User").Single(r => Equals(r["username"], "ana"));
		Assert.Equal("ana@correo.es", user["email"]);
		// Registration saves the first basic avatar in the set-dot-name form.
		Assert.Equal("AvatarsBasics.avatar_01", user["avatar_selected"]);
		// Sign-up also creates a statistics row with no wins and keeps its id in
		// UserStatisticsManager.
		Dictionary<string, object> statistics = StatisticsOf((string)user["objectId"]);
		Assert.Equal(0, statistics["total_all_games_win"]);
		Assert.Equal(statistics["objectId"], UserStatisticsManager.UserStatistics.objectID);
		// Exactly one analytics event is recorded, the one for a finished registration.
		Assert.Equal(new[] { "E3.1_register_finished" }, FlurryAnalytics.Instance().events);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LoginRefusesAWrongPasswordThenLoadsThePlayerAndOpensTheMainMenu()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		Play.LogOut();
		Play.Do("restart", "wait 3");
		// After the restart, the ghost players stay unloaded until someone logs in.
		Assert.Null(UserManager.Ghost1);

		Play.Do("type User ana", "type Password mala");
		// A wrong password shows the access popup, and closing it leaves nobody logged in.
		AssertPopup(Play.Do("tap Enter OnLoginButtonAction"), "Error de acceso", "El usuario o la contraseña no son correctos.");
		Assert.DoesNotContain("PopupErrorState", Play.Do("tap OK OnOkButtonAction"));
		Assert.Null(UserManager.LocalUser);

		// The right password loads the player's statistics, achievements and both ghost users
		// before the main menu opens.
		string screen = Play.Do("type Password secreto", "tap Enter OnLoginButtonAction");
		Assert.StartsWith("== MainMenuState ==", screen);
		Assert.Equal("ana", UserManager.LocalUser.Username);
		Assert.Equal(StatisticsOf(UserManager.LocalUser.ObjectId)["objectId"], UserStatisticsManager.UserStatistics.objectID);
		Assert.Equal(UserManager.LocalUser.ObjectId, UserStatisticsManager.UserStatistics.user.ObjectId);
		Assert.NotNull(UserAchievementManager.ListUserAchievements);
		Assert.Equal(AppGhost.GHOST_ID1, UserManager.Ghost1.ObjectId);
		Assert.Equal(AppGhost.GHOST_ID2, UserManager.Ghost2.ObjectId);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASavedLoginGoesFromTheSplashToTheMainMenu()
	{
		Play.AtLogin();
		Play.SignUp("ana");

		// The password is not kept in PlayerPrefs; GetString gives an empty string both for a
		// missing key and for an empty value.
		Assert.Equal(string.Empty, PlayerPrefs.GetString(AppPlayerPrefsFields.KEY_PASSWORD));
		// A restart shows the splash first, and the saved login then leads to the main menu
		// without typing.
		Assert.StartsWith("== SplashState ==", Play.Do("restart"));
		Assert.StartsWith("== MainMenuState ==", Play.Do("wait 3"));
		Assert.Equal("ana", UserManager.LocalUser.Username);
		Assert.Equal(UserManager.LocalUser.ObjectId, UserStatisticsManager.UserStatistics.user.ObjectId);
		Assert.NotNull(UserAchievementManager.ListUserAchievements);
	}

	[Fact]
	public void ResetPasswordRefusesAnUnknownEmailAndGoesBackToLoginForAKnownOne()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		Play.LogOut();
		Play.Do("tap Forgot OnResetPasswordButtonAction", "type Email nadie@correo.es");

		// An email that no account has is refused, and OK returns to the reset screen.
		AssertPopup(Play.Do("tap Send OnResetPasswordButtonAction"), "Error de recuperación", "No existe ninguna cuenta con ese correo electrónico.");
		Assert.StartsWith("== ResetPasswordState ==", Play.Do("tap OK OnOkButtonAction"));
		// A known email goes back to the login screen without a popup.
		string screen = Play.Do("type Email ana@correo.es", "tap Send OnResetPasswordButtonAction");
		Assert.StartsWith("== LoginState ==", screen);
		Assert.DoesNotContain("PopupErrorState", screen);
	}

	[Fact]
	public void LogOutGoesToLoginAndForgetsTheSavedLogin()
	{
		Play.AtLogin();
		Play.SignUp("ana");

		Assert.StartsWith("== LoginState ==", Play.LogOut());
		// Logging out also removes the saved login, so the next start stops at the login screen.
		Assert.False(UserManager.HasLocalUserSaved());
		Assert.StartsWith("== LoginState ==", Play.Do("restart", "wait 3"));
		Assert.Null(UserManager.LocalUser);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASavedLoginWhoseSessionExpiredLeadsToTheLoginScreen()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		// Sets the expiry of the single session to yesterday, so the saved login fails at the next
		// start.
		ParseServer.Set("_Session", (string)Assert.Single(ParseServer.Rows("_Session"))["objectId"], "expiresAt", DateTime.Now.AddDays(-1));

		string screen = Play.Do("restart", "wait 3");
		Assert.StartsWith("== LoginState ==", screen);
		// The expired session leads to the login screen without an error popup, and the saved
		// login is removed.
		Assert.DoesNotContain("PopupErrorState", screen);
		Assert.Null(UserManager.LocalUser);
		Assert.False(UserManager.HasLocalUserSaved());
	}

	private static void AssertPopup(string screen, string title, string description)
	{
		Assert.Contains("== PopupErrorState (popup) ==", screen);
		// The trailing newline makes the whole line match, so a longer text that only begins with
		// the expected one fails.
		Assert.Contains("ErrorTitle: " + title + "\n", screen);
		Assert.Contains("ErrorDescription: " + description + "\n", screen);
	}

	private static Dictionary<string, object> StatisticsOf(string userId)
	{
		// Single also checks that each user has exactly one statistics row.
		return ParseServer.Rows("UserStatistics").Single(r => ((ParseObject)r["user"]).ObjectId == userId);
	}
}
