/*
 * Drives the app as a player would through the match lists, match review, achievement popup,
 * profile and ranking leaderboards and credits, and asserts on the text dump of the screen after
 * each batch of commands. Each test starts at the login screen and builds server data by signing
 * up players and playing whole matches through FinishMatch and PlayMatch. Screens are read with
 * Labels and Label, while MatchOn, Seat and SeenAchievements read ParseServer rows directly. Every
 * helper assumes the screen it starts from, so calls must follow the screen each previous one ends
 * on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Parse;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MatchListShowsMyMatchesOldestFirstAndOpensOnlyFinishedOnes()
	{
		Play.AtLogin();
		// Three accounts play topic 2 in sign-up order and only the last answers right, so the
		// player who logs in next already has a finished, lost match.
		FinishMatch(2, "carla", "bea", "ana", "carla");
		LogIn("ana");
		// This topic 4 match stays open, waiting for other players.
		PlayMatch(4, true);
		Play.Do("tap Profile OnProfileButtonAction");
		JoinTeam("TeamEntry#1");
		Play.Do("tap Back OnBackButtonAction", "set Switcher 1");
		// This match is played after joining a team, so it shows in the team list, not the
		// individual one.
		PlayMatch(6, true);

		string list = Play.Do("tap Games OnListGamesButtonAction", "wait 1");

		Assert.StartsWith("== ListSingleGameState ==", list);
		Assert.Contains("Title: Partidas individuales", list);
		// Entries come oldest first: the finished topic 2 match, then the open topic 4 one.
		Assert.Equal(new[] { "En compañía", "En forma" }, Labels(list, "GameTopic"));
		Assert.Equal(new[] { "bea", "ana" }, Labels(list, "GamePlayer1"));
		Assert.Equal(new[] { "ana", "Esperando jugador" }, Labels(list, "GamePlayer2"));
		Assert.Equal(new[] { "carla", "Esperando jugador" }, Labels(list, "GamePlayer3"));
		// The open match has no result yet, so its label is empty.
		Assert.Equal(new[] { "Perdida", string.Empty }, Labels(list, "GameResult"));

		// Tapping the unfinished second entry stays on the list, and only the finished first entry
		// opens the review.
		Assert.StartsWith("== ListSingleGameState ==", Play.Do("tap SingleGameEntry#2 OnClick", "wait 1"));
		string review = Play.Do("tap SingleGameEntry#1 OnClick", "wait 1");
		Assert.StartsWith("== SingleGameReviewState ==", review);
		Assert.Contains("P3Nick: carla", review);

		Play.Do("tap Back OnBackButtonAction", "wait 1");
		string teams = Play.Do("tap TypeButton OnNewGameButtonAction", "wait 1");
		Assert.Contains("Title: Partidas por equipos", teams);
		Assert.Contains("TypeButton: Individuales", teams);
		Assert.Equal(new[] { "Diviértete" }, Labels(teams, "GameTopic"));
		Assert.Equal(new[] { "ana", "Esperando jugador", "Esperando jugador" },
			Labels(teams, "GamePlayer1").Concat(Labels(teams, "GamePlayer2")).Concat(Labels(teams, "GamePlayer3")));
		// Leaving and reopening the list brings back the individual list, whose toggle again
		// offers the team one.
		Assert.Contains("TypeButton: Equipos", Play.Do("tap Back OnBackButtonAction", "tap Games OnListGamesButtonAction", "wait 1"));
		// Engine.Exceptions collects anything thrown during play, so each test ends by requiring
		// it to be empty.
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ReviewShowsEachPlayersAnswersTimesWinnersAndBadgesThenTheNewAchievement()
	{
		Play.AtLogin();
		FinishMatch(2, "ana", "ana", "bea", "carla");
		LogIn("ana");
		Play.Do("tap Games OnListGamesButtonAction", "wait 1");
		// The review must still open fully while the server is offline. Offline is reset straight
		// after the tap so that the following steps run online.
		ParseServer.Offline = true;
		string offline = Play.Do("tap SingleGameEntry OnClick", "wait 1");
		ParseServer.Offline = false;
		Assert.StartsWith("== SingleGameReviewState ==", offline);
		Assert.DoesNotContain("Loading", offline);
		Play.Do("tap Back OnBackButtonAction", "wait 1");

		string review = Play.Do("tap SingleGameEntry OnClick", "wait 1");
		Assert.StartsWith("== SingleGameReviewState ==", review);
		Assert.DoesNotContain("Loading", review);
		Assert.Equal(new[] { "ana", "bea", "carla" }, new[] { 1, 2, 3 }.Select(p => Label(review, "P" + p + "Nick")));
		Assert.Equal("avatar_01", Label(review, "P2Avatar"));
		Assert.Equal(new[] { "victoria", "icono_derrota", "icono_derrota" }, new[] { 1, 2, 3 }.Select(p => Label(review, "P" + p + "Result")));
		// Seat 1 answered every question right and seat 3 answered every question wrong, so each
		// shows the same icon three times.
		Assert.Equal(new[] { "victoria", "victoria", "victoria" }, new[] { 1, 2, 3 }.Select(q => Label(review, "P1Answer" + q)));
		Assert.Equal(new[] { "icono_derrota", "icono_derrota", "icono_derrota" }, new[] { 1, 2, 3 }.Select(q => Label(review, "P3Answer" + q)));
		Dictionary<string, object> bea = Seat(ParseServer.Rows("SingleGame").Single(), 2);
		// The stored time is in milliseconds and is shown in seconds with the "00.00" format, for
		// example 3250 becomes "03.25 s".
		Assert.Equal((Convert.ToSingle(bea["question_02_time"]) / 1000f).ToString("00.00") + " s", Label(review, "P2Time2"));
		// The winner holds the individual and topic bronze badges while the team badge stays
		// locked, shown by the _lock suffix. The loser has all three locked.
		Assert.Equal(new[] { "bronce_individual", "bronce_equipos_lock", "bronce_tema" },
			new[] { "Single", "Team", "Topic" }.Select(b => Label(review, "P1Badge" + b)));
		Assert.Equal(new[] { "bronce_individual_lock", "bronce_equipos_lock", "bronce_tema_lock" },
			new[] { "Single", "Team", "Topic" }.Select(b => Label(review, "P2Badge" + b)));
		Assert.Contains("== PopupAchievementState (popup) ==", review);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AchievementPopupShowsEachUnseenAchievementInTurnAndSavesItAsSeen()
	{
		Play.AtLogin();
		FinishMatch(3, "ana", "ana", "bea", "carla");
		LogIn("ana");

		// Opening the profile shows the first unseen achievement, and it is already stored as seen
		// while it is still on screen.
		string first = Play.Do("tap Profile OnProfileButtonAction", "wait 0.1");
		Assert.Contains("== PopupAchievementState (popup) ==", first);
		Assert.Contains("Medal [bronce_individual]", first);
		Assert.Contains("Achievement: Bronce en partidas individuales", first);
		Assert.Equal(new[] { true, false }, SeenAchievements());

		// OK moves on to the next unseen achievement and marks that one as seen too.
		string second = Play.Do("tap OK OnOkButtonAction", "wait 0.1");
		Assert.Contains("Medal [bronce_tema]", second);
		Assert.Contains("Achievement: Bronce en temas", second);
		Assert.Equal(new[] { true, true }, SeenAchievements());

		// After the last achievement, OK closes the popup and leaves the profile underneath.
		string closed = Play.Do("tap OK OnOkButtonAction");
		Assert.DoesNotContain("(popup)", closed);
		Assert.StartsWith("== ProfileState ==", closed);
		// One bronze-medal event is sent for each of the two achievements.
		Assert.Equal(2, FlurryAnalytics.Instance().events.Count(e => e == "E14_win_bronze_medal"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ProfileShowsHeldBadgesFirstAndFourLeaderboardsWithoutGhosts()
	{
		Play.AtLogin();
		FinishMatch(2, "ana", "ana", "bea", "carla");
		LogIn("ana");

		// The two OK taps dismiss both achievement popups before the profile is read.
		string wins = Play.Do("tap Profile OnProfileButtonAction", "tap OK OnOkButtonAction", "tap OK OnOkButtonAction", "wait 1");
		// Captures the sprite name of every widget whose name starts with Badge, in screen order.
		List<string> badges = Regex.Matches(wins, @"^\s*Badge\S* \[(\w+)\]", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
		Assert.Equal(new[] { "bronce_individual", "bronce_tema" }, badges.Take(2));
		Assert.Equal(9, badges.Count);
		Assert.All(badges.Skip(2), b => Assert.EndsWith("_lock", b));
		AssertLeaderboard(wins, "1", new[] { "ana", "bea", "carla" }, new[] { "1", "0", "0" });

		string correct = Play.Do("tap Correct OnSecondRankingButtonAction", "wait 1");
		Assert.Contains("RankingTitle: Respuestas correctas", correct);
		AssertLeaderboard(correct, "1", new[] { "ana", "bea", "carla" }, new[] { "100 %", "0 %", "0 %" });

		string speed = Play.Do("tap Speed OnThirdRankingButtonAction", "wait 1");
		Assert.Contains("RankingTitle: Mejor tiempo", speed);
		int best = UserStatisticsManager.UserStatistics.bestSpeedAnswer;
		// Players with no correct answer show int.MaxValue milliseconds as their best time.
		AssertLeaderboard(speed, "1", new[] { "ana", "bea", "carla" }, new[] { best + " ms", int.MaxValue + " ms", int.MaxValue + " ms" });
		// A tab tapped while another is still opening shows only its own leaderboard.
		Assert.Equal(speed, Play.Do("tap Correct OnSecondRankingButtonAction", "tap Speed OnThirdRankingButtonAction", "wait 1"));

		JoinTeam("TeamEntry#2");
		string teams = Play.Do("tap Teams OnFourthRankingButtonAction", "wait 1");
		// On the team board only the two AppGhost teams are listed, each with zero, while
		// MyPosition reads 2.
		AssertLeaderboard(teams, "2", new[] { AppGhost.GHOST1_TEAM, AppGhost.GHOST2_TEAM }, new[] { "0", "0" });
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RankingScreenShowsThreeLeaderboardsAndMyPosition()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		PlayMatch(1, true);

		// Opens the ranking state directly through RootApp rather than through a menu button.
		RootApp.Instance.ChangeState(StateReferenceApp.TYPE_STATE.RANKING, string.Empty);
		string wins = Play.Do("wait 0.1");
		Assert.StartsWith("== RankingState ==", wins);
		List<string> names = Labels(wins, "RowName");
		// The two ghosts and the player tie on wins, so the row order is not fixed. The names are
		// compared after an ordinal sort, and the expected position is taken from where the player
		// landed.
		Assert.Equal(new[] { "Ghostier", "Phantom", "ana" }, names.OrderBy(n => n, StringComparer.Ordinal));
		Assert.Equal((names.IndexOf("ana") + 1).ToString(), Label(wins, "MyPosition"));

		string correct = Play.Do("tap Correct OnSecondRankingButtonAction", "wait 0.1");
		Assert.Equal("1", Label(correct, "MyPosition"));
		Assert.Equal(new[] { "100 %", "0 %", "0 %" }, Labels(correct, "RowValue"));

		string speed = Play.Do("tap Speed OnThirdRankingButtonAction", "wait 0.1");
		Assert.Equal("1", Label(speed, "MyPosition"));
		Assert.Equal(UserStatisticsManager.UserStatistics.bestSpeedAnswer + " ms", Labels(speed, "RowValue").First());
		// Returning to the wins tab gives the same position as before.
		Assert.Equal(Label(wins, "MyPosition"), Label(Play.Do("tap Wins OnFirstRankingButtonAction", "wait 0.1"), "MyPosition"));

		Assert.StartsWith("== MainMenuState ==", Play.Do("tap Back OnBackButtonAction"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CreditsOpenFromTheProfileAndGoBackToIt()
	{
		Play.AtLogin();
		Play.SignUp("ana");

		string credits = Play.Do("tap Profile OnProfileButtonAction", "wait 1", "tap About OnAboutButtonAction");

		Assert.StartsWith("== CreditState ==", credits);
		Assert.Contains("Credits: " + LocalizationApp.TextApp("credit_text"), credits);
		Assert.StartsWith("== ProfileState ==", Play.Do("tap Back OnBackButtonAction"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WeekOldMatchesCloseWithGhostsAndProfileRanksSkipGhosts()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		PlayMatch(1, true);
		PlayMatch(3, true);
		string ana = UserManager.LocalUser.ObjectId;
		string old = (string)MatchOn(1)["objectId"];
		string recent = (string)MatchOn(3)["objectId"];
		// Only the older match lies past the one-week limit: 8 days back is closed and 6 days back
		// is not.
		ParseServer.Set("SingleGame", old, "init_date", DateTime.Now.AddDays(-8));
		ParseServer.Set("SingleGame", recent, "init_date", DateTime.Now.AddDays(-6));

		// Opening the list closes the old match, with the two ghosts filling the empty seats and
		// the player winning.
		string list = Play.Do("tap Games OnListGamesButtonAction", "wait 1");

		Assert.Equal(new[] { "Phantom", "Esperando jugador" }, Labels(list, "GamePlayer2"));
		Assert.Equal(new[] { "Ghostier", "Esperando jugador" }, Labels(list, "GamePlayer3"));
		Assert.Equal(new[] { "Ganada", string.Empty }, Labels(list, "GameResult"));
		Dictionary<string, object> closed = MatchOn(1);
		Assert.True((bool)closed["finish_game"]);
		Assert.Equal(new object[] { ana }, (IEnumerable<object>)closed["id_of_winners"]);
		foreach (Dictionary<string, object> ghost in new[] { Seat(closed, 2), Seat(closed, 3) }) {
			Assert.True((bool)ghost["finish_user"]);
			// Each ghost answer time is generated between 2500 and 14499 milliseconds.
			Assert.All(new[] { "01", "02", "03" }, q => Assert.InRange(Convert.ToSingle(ghost["question_" + q + "_time"]), 2500f, 14499f));
		}
		Dictionary<string, object> open = MatchOn(3);
		Assert.False((bool)open["finish_game"]);
		// The recent match gets no second seat at all.
		Assert.False(open.ContainsKey("user_game_state_02"));

		string anaRanks = Play.Do("tap Back OnBackButtonAction", "tap Profile OnProfileButtonAction", "tap OK OnOkButtonAction", "tap OK OnOkButtonAction", "wait 1");
		// Although the ghosts sat in the closed match, the wins board lists only the real player.
		AssertLeaderboard(anaRanks, "1", new[] { "ana" }, new[] { "1" });
		Play.Do("tap MyAccount OnMyAccountButtonAction", "tap Logout OnLogoutButtonAction");
		Play.SignUp("bea");
		string beaRanks = Play.Do("tap Profile OnProfileButtonAction", "wait 1");
		// A second account sees both real players, the earlier winner first.
		AssertLeaderboard(beaRanks, "2", new[] { "ana", "bea" }, new[] { "1", "0" });
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// From the login screen: each player signs up, plays the topic (only the winner answers right)
	/// and logs out; the third one finishes the match.
	/// </summary>
	private static void FinishMatch(int topic, string winner, params string[] players)
	{
		// Each player starts on the login screen and LogOut returns there, so the loop can repeat.
		// If the winner is not among the players, everyone answers wrong.
		foreach (string player in players) {
			Play.SignUp(player);
			PlayMatch(topic, player == winner);
			Play.LogOut();
		}
	}

	/// <summary>
	/// From the main menu: a match on the topic, every answer right or every one wrong; ends on the
	/// main menu once the seat is saved.
	/// </summary>
	private static void PlayMatch(int topic, bool right)
	{
		// Topic buttons are numbered from 1 but take a zero-based argument, for example topic 2
		// sends "tap Topic2 OnTopicButtonAction 1". The waits let each question's transition, and
		// after the last one the save, run on game time.
		Play.Do("tap Topic" + topic + " OnTopicButtonAction " + (topic - 1), "wait 1");
		Answer("Answer", "OnAnswerButtonAction", GameManager.Question01.correctAnswer, right);
		Play.Do("wait 4");
		Answer("Image", "OnImageButtonAction", GameManager.Question02.correctAnswer, right);
		Play.Do("wait 4");
		Answer("Touch", "OnAnswerButtonAction", GameManager.Question03.correctAnswer, right);
		Assert.StartsWith("== MainMenuState ==", Play.Do("wait 7"));
	}

	private static void Answer(string button, string method, string correctAnswer, bool right)
	{
		// Matches option lines such as "Answer1Text: x" or "Image2Picture {x}". Group 1 is the
		// widget name and group 2 is its text or sprite. First takes the first option whose
		// correctness equals right, and it throws if no option fits.
		Match chosen = Regex.Matches(GameHost.Screen(), @"^\s*(" + button + @"\d)(?:Text: |Picture \{)(.*?)\}?$", RegexOptions.Multiline)
			.First(m => (m.Groups[2].Value == correctAnswer) == right);
		Play.Do("tap " + chosen.Groups[1].Value + " " + method);
	}

	private static void LogIn(string user)
	{
		// The password matches SignUp's default.
		Play.Do("type User " + user, "type Password secreto", "tap Enter OnLoginButtonAction", "wait 1");
	}

	/// <summary>
	/// From the profile: My account, the team entry chosen, saved; ends back on the profile.
	/// </summary>
	private static void JoinTeam(string entry)
	{
		// The two Back taps leave the team chooser and then My account, returning to the profile.
		Play.Do("tap MyAccount OnMyAccountButtonAction", "tap ChangeTeam OnChangeTeamButtonAction", "wait 1",
			"tap " + entry + " OnClick", "tap Back OnBackButtonAction", "tap Back OnBackButtonAction", "wait 1");
	}

	private static void AssertLeaderboard(string screen, string position, string[] names, string[] values)
	{
		Assert.Equal(position, Label(screen, "MyPosition"));
		Assert.Equal(names, Labels(screen, "RowName"));
		Assert.Equal(values, Labels(screen, "RowValue"));
		// Row positions must run 1, 2, … up to the number of names.
		Assert.Equal(Enumerable.Range(1, names.Length).Select(i => i.ToString()), Labels(screen, "RowPosition"));
	}

	private static string Label(string screen, string name)
	{
		// Single throws unless exactly one widget has that name.
		return Labels(screen, name).Single();
	}

	/// <summary>
	/// The text (or sprite name) of each widget of that name, in screen order.
	/// </summary>
	private static List<string> Labels(string screen, string name)
	{
		// Matches the name with an optional #n suffix, followed by either ": text" or " [sprite]".
		// For example, "GameTopic#2: X" yields X.
		return Regex.Matches(screen, @"^\s*" + name + @"(?:#\d+)?(?:: (.*)| \[(.*)\])$", RegexOptions.Multiline)
			.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
	}

	private static Dictionary<string, object> MatchOn(int topic)
	{
		// Topics are stored zero-based, so topic 1 finds the row whose topic is 0. Single requires
		// exactly one match per topic.
		return ParseServer.Rows("SingleGame").Single(r => Convert.ToInt32(r["topic"]) == topic - 1);
	}

	private static Dictionary<string, object> Seat(Dictionary<string, object> match, int seat)
	{
		// Seat 2 reads the key user_game_state_02, so the format fits single-digit seats only.
		string id = ((ParseObject)match["user_game_state_0" + seat]).ObjectId;
		return ParseServer.Rows("UserGameState").Single(r => (string)r["objectId"] == id);
	}

	private static bool[] SeenAchievements()
	{
		// Ordering by type_achievement gives a stable order to compare against.
		return ParseServer.Rows("UserAchievement").OrderBy(r => Convert.ToInt32(r["type_achievement"])).Select(r => (bool)r["see_by_user"]).ToArray();
	}
}
