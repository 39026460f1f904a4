/*
 * Drives the My account screen with scripted taps, typing and waits, then checks the rendered
 * screen text and the _User and Team rows that ParseServer holds. Each test starts at the login
 * screen and signs up "ana". OpenMyAccount goes through the profile screen and can seed the
 * player's win statistics before the account screen opens, so its avatar sets, frame and medals
 * reflect those numbers. Regex helpers pull avatar names, selection marks, medals and team names
 * out of the screen text, and each test ends by asserting that Engine.Exceptions is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Parse;
using UnityEngine;
using Xunit;

public class AccountTests
{
	[Fact]
	public void ChosenAvatarIsMarkedAndSavedOnBack()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		string screen = OpenMyAccount();

		// A new account lists the four basic avatars, and with no wins the screen shows neither a
		// frame nor a medal.
		Assert.Equal(new[] { "avatar_01", "avatar_02", "avatar_03", "avatar_04" }, Avatars(screen));
		Assert.DoesNotContain("Frame", screen);
		Assert.DoesNotContain("Medal", screen);

		// The tapped avatar becomes the one shown on the Avatar element and the single entry
		// carrying a Selected line.
		screen = Play.Do("tap avatar_03 OnClick");
		Assert.Contains("Avatar [avatar_03]", screen);
		Assert.Equal(new[] { "avatar_03" }, Marked(screen));

		// The choice reaches the _User row only after Back leaves the screen; it is stored as the
		// set name and the avatar name joined by a dot.
		screen = Play.Do("tap Back OnBackButtonAction", "wait 1");
		Assert.StartsWith("== ProfileState ==", screen);
		Assert.Equal("AvatarsBasics.avatar_03", Account("ana")["avatar_selected"]);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TotalAchievementLevelUnlocksAtlasesFrameAndMedals()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		string[] basics = { "avatar_01", "avatar_02", "avatar_03", "avatar_04" };
		string[] bronze = { "bronze_01", "bronze_02", "bronze_03" };
		string[] silver = { "silver_01", "silver_02", "silver_03" };
		string[] gold = { "gold_01", "gold_02", "gold_03" };

		// The arguments are single wins, team wins and topics won; one of each unlocks the bronze
		// avatars, frame and medal.
		string screen = OpenMyAccount(1, 1, 1);
		// Both sides are sorted because the order of the avatars on screen is not part of what is
		// checked.
		Assert.Equal(basics.Concat(bronze).OrderBy(a => a), Avatars(screen).OrderBy(a => a));
		Assert.Contains("Frame [marco_bronce]", screen);
		Assert.Equal(new[] { "MedalBronze" }, Medals(screen));

		Play.Do("tap Back OnBackButtonAction");
		// Nine single and nine team wins with one topic still give only bronze, so game wins alone
		// do not raise the level here.
		screen = OpenMyAccount(9, 9, 1);
		Assert.Equal(basics.Concat(bronze).OrderBy(a => a), Avatars(screen).OrderBy(a => a));
		Assert.Contains("Frame [marco_bronce]", screen);
		Assert.Equal(new[] { "MedalBronze" }, Medals(screen));

		Play.Do("tap Back OnBackButtonAction");
		// Three of each adds the silver avatars, the silver frame and a second medal.
		screen = OpenMyAccount(3, 3, 3);
		Assert.Equal(basics.Concat(bronze).Concat(silver).OrderBy(a => a), Avatars(screen).OrderBy(a => a));
		Assert.Contains("Frame [marco_plata]", screen);
		Assert.Equal(new[] { "MedalBronze", "MedalSilver" }, Medals(screen));

		Play.Do("tap Back OnBackButtonAction");
		// Nine, nine and six unlocks gold, and all three medals are listed in order.
		screen = OpenMyAccount(9, 9, 6);
		Assert.Equal(basics.Concat(bronze).Concat(silver).Concat(gold).OrderBy(a => a), Avatars(screen).OrderBy(a => a));
		Assert.Contains("Frame [marco_oro]", screen);
		Assert.Equal(new[] { "MedalBronze", "MedalSilver", "MedalGold" }, Medals(screen));

		// A gold avatar is saved under its own set name, AvatarGold.
		Play.Do("tap gold_02 OnClick", "tap Back OnBackButtonAction", "wait 1");
		Assert.Equal("AvatarGold.gold_02", Account("ana")["avatar_selected"]);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RenameIsSavedAndTheSavedLoginStillWorks()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		OpenMyAccount();
		// Typing into Name and leaving with Back renames the existing row rather than adding one,
		// so no row named ana is left.
		string screen = Play.Do("type Name bea", "tap Back OnBackButtonAction", "wait 1");

		Assert.StartsWith("== ProfileState ==", screen);
		Assert.Equal("bea", Account("bea")["username"]);
		Assert.Null(Account("ana"));
		// Restarting logs in from the saved login, which now resolves to the new name.
		Assert.StartsWith("== MainMenuState ==", Play.Do("restart", "wait 3"));
		Assert.Equal("bea", UserManager.LocalUser.Username);

		OpenMyAccount();
		// An empty name is refused with a save-error popup as soon as the player tries to leave
		// for the team list.
		screen = Play.Do("type Name", "tap ChangeTeam OnChangeTeamButtonAction");
		Assert.StartsWith("== MyAccountState ==", screen);
		Assert.Contains("== PopupErrorState (popup) ==", screen);
		Assert.Contains("ErrorTitle: Error al guardar", screen);

		// Phantom is refused as well: Back stays on My account with the popup, and after a restart
		// the user is still bea.
		screen = Play.Do("tap OK OnOkButtonAction", "type Name Phantom", "tap Back OnBackButtonAction", "wait 1");
		Assert.StartsWith("== MyAccountState ==", screen);
		Assert.Contains("ErrorTitle: Error al guardar", screen);
		Assert.StartsWith("== MainMenuState ==", Play.Do("restart", "wait 3"));
		Assert.Equal("bea", UserManager.LocalUser.Username);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SearchAndChooseATeamSavedOnBack()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		OpenMyAccount();
		string screen = Play.Do("tap ChangeTeam OnChangeTeamButtonAction", "wait 1");

		// Before any search, the list shows every Team row in server order.
		Assert.Equal(ParseServer.Rows("Team").Select(r => (string)r["team_name"]), Teams(screen));
		// Search matches part of a name regardless of case, so "pHANt" finds The Phantoms, and an
		// empty search lists every team again.
		Assert.Equal(new[] { "The Phantoms" }, Teams(Play.Do("type Search pHANt", "tap SearchButton OnSearchTeamButtonAction")));
		Assert.Equal(new[] { "The Ghostiers" }, Teams(Play.Do("type Search GHOST", "tap SearchButton OnSearchTeamButtonAction")));
		Assert.Equal(new[] { "The Phantoms", "The Ghostiers" }, Teams(Play.Do("type Search", "tap SearchButton OnSearchTeamButtonAction")));

		// TeamEntry#2 is the second entry in the list, and tapping it makes that team the current
		// one.
		Assert.Contains("CurrentTeam: The Ghostiers", Play.Do("tap TeamEntry#2 OnClick"));
		screen = Play.Do("tap Back OnBackButtonAction");
		Assert.StartsWith("== MyAccountState ==", screen);
		Assert.Contains("Team: The Ghostiers", screen);
		// Until Back leaves My account, the chosen team is shown but not yet written to the _User
		// row.
		Assert.Null(Account("ana")["team_selected"]);

		Assert.StartsWith("== ProfileState ==", Play.Do("tap Back OnBackButtonAction", "wait 1"));
		Assert.Equal("The Ghostiers", Account("ana")["team_selected"]);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NewTeamWithAFreeNameIsCreatedAndChosen()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		OpenMyAccount();
		// A new team with a name that is already taken is refused with the "Equipo existente"
		// popup.
		string screen = Play.Do("tap ChangeTeam OnChangeTeamButtonAction", "wait 1", "tap NewTeam ONewTeamButtonAction",
			"type Name The Phantoms", "tap Save OnSaveTeamButtonAction", "wait 1");
		Assert.Contains("ErrorTitle: Equipo existente", screen);

		// A free name creates the team and selects it, returning straight to My account.
		screen = Play.Do("tap OK OnOkButtonAction", "type Name Los Linces", "tap Save OnSaveTeamButtonAction", "wait 1");
		Assert.StartsWith("== MyAccountState ==", screen);
		Assert.Contains("Team: Los Linces", screen);
		Assert.StartsWith("== ProfileState ==", Play.Do("tap Back OnBackButtonAction", "wait 1"));
		Assert.Equal("Los Linces", Account("ana")["team_selected"]);

		OpenMyAccount();
		// Creating the same team a second time is refused, and the Team rows hold the two earlier
		// teams and a single Los Linces.
		screen = Play.Do("tap ChangeTeam OnChangeTeamButtonAction", "wait 1", "tap NewTeam ONewTeamButtonAction",
			"type Name Los Linces", "tap Save OnSaveTeamButtonAction", "wait 1");
		Assert.Contains("ErrorTitle: Equipo existente", screen);
		Assert.Equal(new[] { "The Phantoms", "The Ghostiers", "Los Linces" }, ParseServer.Rows("Team").Select(r => (string)r["team_name"]));
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// From the main menu to My account, its avatars listed; with wins given, the player's
	/// statistics hold them (single wins, team wins, topics won) when the screen opens.
	/// </summary>
	private static string OpenMyAccount(int singleWins = 0, int teamWins = 0, int topics = 0)
	{
		// The profile screen comes first; My account is reached from it.
		Play.Do("tap Profile OnProfileButtonAction", "wait 1");
		// Statistics are seeded only when some count is positive, so the default call keeps what
		// was loaded at sign-in.
		if (singleWins + teamWins + topics > 0) {
			UserStatisticsManager.UserStatistics.totalSingleGamesWin = singleWins;
			UserStatisticsManager.UserStatistics.totalTeamGamesWin = teamWins;
			// Takes the first `topics` names of Question.TOPIC in declaration order; for example,
			// 3 gives the first three topic names.
			UserStatisticsManager.UserStatistics.topicsGameWin = Enum.GetNames(typeof(Question.TOPIC)).Take(topics).ToList();
		}
		return Play.Do("tap MyAccount OnMyAccountButtonAction", "wait 1");
	}

	private static IDictionary<string, object> Account(string username)
	{
		// Returns null when no row has that username, and throws if more than one does.
		return ParseServer.Rows("_User").SingleOrDefault(r => (string)r["username"] == username);
	}

	private static IEnumerable<string> Avatars(string screen)
	{
		// Matches an indented line made of a word followed by the same word in brackets, such as "
		// avatar_03 [avatar_03]", and yields that word.
		return Regex.Matches(screen, @"^ +(\w+) \[\1\]$", RegexOptions.Multiline).Select(m => m.Groups[1].Value);
	}

	private static IEnumerable<string> Marked(string screen)
	{
		// The same avatar line, but only when the next line is indented and begins with "Selected
		// ".
		return Regex.Matches(screen, @"^ +(\w+) \[\1\]\n +Selected ", RegexOptions.Multiline).Select(m => m.Groups[1].Value);
	}

	private static IEnumerable<string> Medals(string screen)
	{
		// Indented lines that begin with a word starting with Medal, followed by a space.
		return Regex.Matches(screen, @"^ +(Medal\w+) ", RegexOptions.Multiline).Select(m => m.Groups[1].Value);
	}

	private static IEnumerable<string> Teams(string screen)
	{
		// Accepts "TeamName: x" and numbered "TeamName#2: x" entries; the capture runs to the end
		// of the line because `.` does not match a newline.
		return Regex.Matches(screen, @"TeamName(?:#\d+)?: (.*)").Select(m => m.Groups[1].Value);
	}
}
