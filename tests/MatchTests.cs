/*
 * Plays whole matches through the screens and checks the rows the server ends up with: SingleGame,
 * TeamGame, UserGameState, UserStatistics, UserAchievement and Team. The helpers find answer
 * buttons by the text or picture they show, answer a match's three questions from a c/s/w pattern,
 * and age a game by eight days so that opening the games list closes it with the ghost players.
 * Tests sign up players one after another so that later players join the open game on the same
 * topic. Where the outcome depends on a random draw, UnityEngine.Random.InitState fixes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Parse;
using UnityEngine;
using Xunit;
using Achievement = UserAchievement.ACHIEVEMENT_TYPE;

public class MatchTests
{
	/// <summary>
	/// The tap method for each question; the second question is the image question.
	/// </summary>
	private static readonly string[] Taps = { " OnAnswerButtonAction", " OnImageButtonAction", " OnAnswerButtonAction" };
	/// <summary>
	/// Screens[n] is the screen of question n + 1, and the last entry is the saving screen that
	/// follows the third question.
	/// </summary>
	private static readonly string[] Screens = { "GameAnswerCorrectState", "GameImageCorrectState", "GameTouchAnswerCorrectState", "GameSavingState" };

	private static Question Asked(int n)
	{
		// 0 gives the first question, 1 the second, and any other value the third.
		return n == 0 ? GameManager.Question01 : n == 1 ? GameManager.Question02 : GameManager.Question03;
	}

	/// <summary>
	/// The answer button that shows this text or image.
	/// </summary>
	private static string Showing(string answer)
	{
		// Takes the shortest word before "Text: answer" plus a newline, or before "Picture
		// {answer}"; for "Answer2Text: X" this yields Answer2. Gives an empty string when no
		// button shows the answer.
		return Regex.Match(GameHost.Screen(), @"(\w+?)(?:Text: |Picture \{)" + Regex.Escape(answer) + @"(?:\}|\n)").Groups[1].Value;
	}

	/// <summary>
	/// The answer buttons still shown, sorted, with their sprite or their image's frame colour.
	/// </summary>
	private static string Marks()
	{
		List<string> marks = new List<string>();
		// Groups 1 and 2 capture Answer or Touch buttons with their sprite, and group 3 captures
		// image buttons.
		foreach (Match m in Regex.Matches(GameHost.Screen(), @"^\s*((?:Answer|Touch)\d) \[(\w+)\]|^\s*(Image\d)Picture ", RegexOptions.Multiline)) {
			// The frame of an image button is the object with the button's name followed by Frame.
			UISprite frame = m.Groups[3].Success ? GameHost.Find(m.Groups[3].Value + "Frame").GetComponent<UISprite>() : null;
			// A disabled frame is written as none, a black frame as black, and any other colour as
			// topic.
			marks.Add(frame == null ? m.Groups[1].Value + "=" + m.Groups[2].Value
				: m.Groups[3].Value + "=" + (!frame.enabled ? "none" : frame.color.Equals(Color.black) ? "black" : "topic"));
		}
		// Ordinal sorting gives a stable order to compare against.
		marks.Sort(StringComparer.Ordinal);
		return string.Join(" ", marks);
	}

	/// <summary>
	/// Answers the three questions: c correct at once, s correct after a second, w wrong; gives the next screen.
	/// </summary>
	private static string Answer(string answers)
	{
		string screen = null;
		for (int n = 0; n < 3; n++) {
			// For "s", waiting a second before tapping makes the right answer count as slower.
			if (answers[n] == 's') {
				Play.Do("wait 1");
			}
			// A wrong answer taps the button showing errorAnswer01; the 3.1 second wait lets the
			// result screen move on to the next question.
			screen = Play.Do("tap " + Showing(answers[n] == 'w' ? Asked(n).errorAnswer01 : Asked(n).correctAnswer) + Taps[n], "wait 3.1");
		}
		return screen;
	}

	private static string Topic(int topic)
	{
		// The button number is 1-based and the argument is 0-based: Topic(0) gives "tap Topic1
		// OnTopicButtonAction 0".
		return "tap Topic" + (topic + 1) + " OnTopicButtonAction " + topic;
	}

	private static void PlayMatch(string start, string answers)
	{
		// The short wait lets the game load, and the final wait lets the saving screen return to
		// the main menu.
		Play.Do(start, "wait 0.1");
		Answer(answers);
		Play.Do("wait 3.5");
	}

	/// <summary>
	/// The last match started a week ago: opening the list closes it with the ghosts.
	/// </summary>
	private static string CloseWithGhosts(string className = "SingleGame")
	{
		string id = (string)Rows(className).Last()["objectId"];
		// Moves the last game's start eight days back, so opening the list closes it with the
		// ghosts.
		ParseServer.Set(className, id, "init_date", DateTime.Now.AddDays(-8));
		Play.Do("tap Games OnListGamesButtonAction", "wait 1");
		// Team games are listed only after the type button is tapped.
		if (className == "TeamGame") {
			Play.Do("tap TypeButton OnNewGameButtonAction", "wait 1");
		}
		Play.Do("tap Back OnBackButtonAction", "wait 0.5");
		return id;
	}

	/// <summary>
	/// From the main menu through My account: creates the team, or picks it from the list; back with Switcher 1.
	/// </summary>
	private static void ChooseTeam(string team, bool create)
	{
		// The screen is kept after ChangeTeam so the entry to pick can be found in it.
		string screen = Play.Do("tap Profile OnProfileButtonAction", "tap MyAccount OnMyAccountButtonAction", "tap ChangeTeam OnChangeTeamButtonAction", "wait 0.5");
		if (create) {
			Play.Do("tap NewTeam ONewTeamButtonAction", "type Name " + team, "tap Save OnSaveTeamButtonAction", "wait 0.5");
		} else {
			// Finds the entry whose name is the team, with or without its #n suffix, taps it, then
			// leaves the team list.
			Play.Do("tap " + Regex.Match(screen, @"(TeamName(?:#\d+)?): " + team).Groups[1].Value + " OnClick", "tap Back OnBackButtonAction");
		}
		// Two Backs return to the main menu, and setting Switcher to 1 puts team matches in place
		// for the topic taps that follow.
		Play.Do("tap Back OnBackButtonAction", "wait 0.5", "tap Back OnBackButtonAction", "set Switcher 1");
	}

	private static List<Dictionary<string, object>> Rows(string className)
	{
		return ParseServer.Rows(className);
	}

	private static Dictionary<string, object> Row(string className, string id)
	{
		return Rows(className).Single(r => (string)r["objectId"] == id);
	}

	private static int[] Statistics(string userId, params string[] keys)
	{
		Dictionary<string, object> row = Rows("UserStatistics").Single(r => ((ParseObject)r["user"]).ObjectId == userId);
		// Each value is converted to int whatever numeric type the row holds it in.
		return keys.Select(k => Convert.ToInt32(row[k])).ToArray();
	}

	/// <summary>
	/// The seat's UserGameState row, with "player" the id of its user.
	/// </summary>
	private static Dictionary<string, object> Seat(Dictionary<string, object> game, int seat)
	{
		// The game row points to its seat through user_game_state_01 to 03.
		Dictionary<string, object> state = Row("UserGameState", ((ParseObject)game["user_game_state_0" + seat]).ObjectId);
		// Adds a player entry holding the seat's user id, or null when the seat has no user.
		state["player"] = state.ContainsKey("user") ? ((ParseObject)state["user"]).ObjectId : null;
		return state;
	}

	private static int Level(string userId, Achievement type)
	{
		// Single requires exactly one achievement row for the user and type.
		return Convert.ToInt32(Rows("UserAchievement").Single(r => (string)r["user_id"] == userId && Convert.ToInt32(r["type_achievement"]) == (int)type)["level_achievement"]);
	}

	private static void ShowsDidYouKnowOf(int topic, string screen)
	{
		JSONObject data = new JSONObject(Resources.Load("DidYouKnow/ES/DidYouKnow").ToString(), -2, false, false);
		// The entries' first number is the topic counted from 1; at least one fact for the topic
		// must appear on the screen.
		Assert.Contains(data.list.Where(d => (int)d[0].n == topic + 1).Select(d => "DidYouKnow: " + d[1].str + "\n"), screen.Contains);
	}

	[Fact]
	public void TutorialTestMatchPlaysThreeQuestionsSavesNothingAndEndsWithThreeWays()
	{
		Play.Fresh();
		// Eight seconds and three Next taps lead from a fresh start into the tutorial's first
		// question without a login.
		string screen = Play.Do("wait 8", "tap Next OnNextButtonAction", "tap Next OnNextButtonAction", "tap Next OnNextButtonAction");
		Assert.Null(UserManager.LocalUser);
		for (int n = 0; n < 3; n++) {
			Assert.StartsWith("== " + Screens[n] + " ==", screen);
			Assert.Contains("Question: " + Asked(n).question + "\n", screen);
			screen = Play.Do("tap " + Showing(Asked(n).correctAnswer) + Taps[n], "wait 3.1");
		}
		Assert.StartsWith("== GameSavingState ==", screen);
		ShowsDidYouKnowOf((int)QuestionManager.TopicSelected, screen);
		Assert.StartsWith("== EndTutorialState ==", Play.Do("wait 3.5"));

		// Play again restarts the tutorial match, which ends on the same screen even with wrong
		// answers.
		Assert.StartsWith("== GameAnswerCorrectState ==", Play.Do("tap PlayAgain OnPlayAgainAction"));
		Answer("wcw");
		Assert.StartsWith("== EndTutorialState ==", Play.Do("wait 3.5"));
		Assert.StartsWith("== RegisterState ==", Play.Do("tap Register OnRegisterButtonAction"));
		// The tutorial match saves no game.
		Assert.Empty(Rows("SingleGame"));
		Assert.Empty(Engine.Exceptions);

		Play.Fresh();
		Play.Do("wait 8", "tap Next OnNextButtonAction", "tap Next OnNextButtonAction", "tap Next OnNextButtonAction");
		Answer("ccc");
		Play.Do("wait 3.5");
		// A second fresh run ends with "have account", which opens the login screen; the
		// first-install flag is now 1.
		Assert.StartsWith("== LoginState ==", Play.Do("tap HaveAccount OnHaveAccountAction"));
		Assert.Equal(1, PlayerPrefs.GetInt(AppPlayerPrefsFields.KEY_FIRST_INSTALL));
	}

	[Fact]
	public void IndividualMatchIsOpenedOnItsTopicAndJoinedInSeatsTwoAndThree()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		// Expected players in seats one to three; seats two and three are filled as players join.
		string[] seated = { UserManager.LocalUser.ObjectId, null, null };
		// With this seed the draw falls on the sixth topic, which a random topic can be too.
		UnityEngine.Random.InitState(6);
		PlayMatch("tap Random OnRandomTopicButtonAction", "ccc");
		int topic = (int)QuestionManager.TopicSelected;
		Assert.Equal(Question.TOPIC.TOPIC_06, QuestionManager.TopicSelected);
		Dictionary<string, object> game = Assert.Single(Rows("SingleGame"));
		Assert.Equal(topic, Convert.ToInt32(game["topic"]));
		Assert.Equal(seated[0], Seat(game, 1)["player"]);
		Play.LogOut();

		Play.SignUp("bea");
		// Bea plays the next topic so that she opens a new game instead of joining; the modulo
		// wraps, so topic index 5 gives 0.
		PlayMatch(Topic((topic + 1) % 6), "ccc");
		Dictionary<string, object> other = Rows("SingleGame").Last();
		Assert.Equal((topic + 1) % 6, Convert.ToInt32(other["topic"]));
		Assert.Equal(UserManager.LocalUser.ObjectId, Seat(other, 1)["player"]);

		// Bea and then Cris choose ana's topic, get the same three questions, and take seats two
		// and three.
		for (int seat = 2; seat <= 3; seat++) {
			if (seat == 3) {
				Play.LogOut();
				Play.SignUp("cris");
			}
			seated[seat - 1] = UserManager.LocalUser.ObjectId;
			Play.Do(Topic(topic), "wait 0.1");
			Assert.Equal(new[] { game["id_question_01"], game["id_question_02"], game["id_question_03"] }, new[] { 0, 1, 2 }.Select(n => Asked(n).id));
			Answer("ccc");
			Play.Do("wait 3.5");
		}
		game = Row("SingleGame", (string)game["objectId"]);
		// The seats hold the players in the order they joined, and no third game was opened.
		Assert.Equal(seated, new[] { 1, 2, 3 }.Select(seat => Seat(game, seat)["player"]));
		Assert.Equal(2, Rows("SingleGame").Count);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TeamMatchNeedsATeamAndSeatsOnlyPlayersOfOtherTeams()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		string ana = UserManager.LocalUser.ObjectId;
		// In team mode, a player without a team gets the no-team popup on the main menu.
		string screen = Play.Do("set Switcher 1", Topic(0));
		Assert.StartsWith("== MainMenuState ==", screen);
		Assert.Contains("== PopupErrorState (popup) ==\n  ErrorTitle: " + LocalizationApp.TextApp(ErrorManager.KEY_TITLE_NO_TEAM), screen);
		Play.Do("tap OK OnOkButtonAction");

		ChooseTeam("Rojos", true);
		PlayMatch(Topic(0), "ccc");
		Play.LogOut();
		Play.SignUp("bea");
		string bea = UserManager.LocalUser.ObjectId;
		// Bea picks the first ghost team and takes seat two of ana's team game.
		ChooseTeam(AppGhost.GHOST1_TEAM, false);
		PlayMatch(Topic(0), "www");
		Play.LogOut();
		Dictionary<string, object> game = Assert.Single(Rows("TeamGame"));
		Assert.Equal(new object[] { ana, "Rojos", bea, AppGhost.GHOST1_TEAM }, new[] { Seat(game, 1)["player"], Seat(game, 1)["team_selected"], Seat(game, 2)["player"], Seat(game, 2)["team_selected"] });

		Play.SignUp("cris");
		ChooseTeam(AppGhost.GHOST1_TEAM, false);
		// Cris is on the same team as Bea, so no game is joined and the TeamGame id stays empty;
		// the restart leaves that screen.
		Play.Do(Topic(0), "wait 0.1");
		Assert.Equal(string.Empty, GameManager.TeamGame.objectID);
		Play.Do("restart", "wait 3");
		Play.LogOut();

		Play.SignUp("dan");
		ChooseTeam(AppGhost.GHOST2_TEAM, false);
		// Dan, on the second ghost team, fills seat three and finishes the game with ana as the
		// only winner.
		PlayMatch(Topic(0), "www");
		game = Assert.Single(Rows("TeamGame"));
		Assert.Equal(UserManager.LocalUser.ObjectId, Seat(game, 3)["player"]);
		Assert.Equal(new object[] { ana }, game["id_of_winners"]);
		// Team rows are in server order, and the third row is Rojos, created after the two
		// existing teams.
		Assert.Equal(new[] { 0, 0, 1 }, Rows("Team").Select(t => Convert.ToInt32(t["games_win"])));
		// The team win also counts toward the total of all wins, but not toward single wins.
		Assert.Equal(new[] { 1, 0, 1 }, Statistics(ana, "total_team_games_win", "total_single_games_win", "total_all_games_win"));
		Assert.Equal(1, Level(ana, Achievement.TEAM_GAME));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TeamWinsRaiseTheTeamAchievementAtOneAndThreeAndKeepIt()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		string ana = UserManager.LocalUser.ObjectId;
		ChooseTeam("Rojos", true);
		// Each match is closed with the ghosts after ana answers everything right, so each adds
		// one team win; the level is 1 for one or two wins and 2 from three wins.
		for (int wins = 1; wins <= 4; wins++) {
			Play.Do("set Switcher 1");
			PlayMatch(Topic(0), "ccc");
			CloseWithGhosts("TeamGame");
			Assert.Equal(wins, Statistics(ana, "total_team_games_win")[0]);
			Assert.Equal(wins >= 3 ? 2 : 1, Level(ana, Achievement.TEAM_GAME));
		}
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EachAnswerMarksTheButtonsCountsInTheStatisticsAndMovesOn()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		float[] limits = { AppGameValues.TIME_QUESTION_TYPE_01, AppGameValues.TIME_QUESTION_TYPE_02, AppGameValues.TIME_QUESTION_TYPE_03 };
		// Per round and question: c is correct, w is wrong, and t lets the time run out.
		string[] rounds = { "cwt", "wtc", "tcw" };
		int answers = 0;
		int correct = 0;
		int best = int.MaxValue;
		for (int r = 0; r < rounds.Length; r++) {
			Play.Do(Topic(3), "wait 0.1");
			for (int n = 0; n < 3; n++) {
				char outcome = rounds[r][n];
				string right = Showing(Asked(n).correctAnswer);
				string wrong = Showing(Asked(n).errorAnswer01);
				if (outcome == 't') {
					Play.Do("wait " + (limits[n] + 1));
				} else {
					// Waits 1 second in round one and r + 2 seconds otherwise (2 in round zero, 4
					// in round two), so the correct answers take different times.
					Play.Do("wait " + (r == 1 ? 1 : r + 2), "tap " + (outcome == 'c' ? right : wrong) + Taps[n]);
				}
				// The right button is always marked: the image frame with its topic colour, other
				// buttons with the respuesta_correcta sprite. A wrong tap also marks the tapped
				// button.
				List<string> expected = new List<string> { right + (n == 1 ? "=topic" : "=respuesta_correcta") };
				if (outcome == 'w') {
					expected.Add(wrong + (n == 1 ? "=black" : "=respuesta_incorrecta"));
				}
				expected.Sort(StringComparer.Ordinal);
				Assert.Equal(string.Join(" ", expected), Marks());

				answers++;
				if (outcome == 'c') {
					correct++;
					UserGameState seat = GameManager.SingleGame.userGameState01;
					// The best speed is the lowest time, in milliseconds, among the correct
					// answers so far.
					best = Math.Min(best, new[] { seat.question01Time, seat.question02Time, seat.question03Time }[n]);
				}
				UserStatistics stats = UserStatisticsManager.UserStatistics;
				// Statistics update after each answer, and timeouts count as answers.
				Assert.Equal(new[] { answers, correct, best }, new[] { stats.totalAnswers, stats.totalAnswersCorrect, stats.bestSpeedAnswer });
				Assert.Equal((float)correct / answers * 100f, stats.percentageCorrect);
				// After a tap the question screen is still up at 2.9 seconds and gone by 3.1;
				// after a timeout it is still up at 1.5 and gone by 3.0.
				Assert.StartsWith("== " + Screens[n] + " ==", Play.Do(outcome == 't' ? "wait 1.5" : "wait 2.9"));
				Assert.StartsWith("== " + Screens[n + 1] + " ==", Play.Do(outcome == 't' ? "wait 1.5" : "wait 0.2"));
			}
			Play.Do("wait 3.5");
		}
		// Nine answers with one correct per round give three correct and a percentage of 100/3,
		// compared to three decimals.
		Assert.Equal(new[] { 9, 3, best }, Statistics(UserManager.LocalUser.ObjectId, "total_answers", "total_answers_correct", "best_speed_answer"));
		Assert.Equal(100.0 / 3, Convert.ToDouble(Rows("UserStatistics").Last()["percentage_correct"]), 3);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SavingShowsTheTopicsDidYouKnowStoresTheSeatAndScoresWhenTheThirdFinishes()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		string ana = UserManager.LocalUser.ObjectId;
		Play.Do(Topic(2), "wait 0.1");
		string screen = Answer("ccc");
		Assert.StartsWith("== GameSavingState ==", screen);
		ShowsDidYouKnowOf(2, screen);
		Dictionary<string, object> game = Assert.Single(Rows("SingleGame"));
		// The first finisher's seat is marked finished, but the game stays open with two seats
		// empty.
		Assert.Equal(new object[] { ana, true, false }, new[] { Seat(game, 1)["player"], Seat(game, 1)["finish_user"], game["finish_game"] });
		// The saving screen stays up to 2.8 seconds and has moved on by 3.3 seconds.
		Assert.StartsWith("== GameSavingState ==", Play.Do("wait 2.8"));
		Assert.StartsWith("== MainMenuState ==", Play.Do("wait 0.5"));
		Play.LogOut();

		Play.SignUp("bea");
		PlayMatch(Topic(2), "wcw");
		Play.LogOut();
		Play.SignUp("cris");
		int othersLoaded = 0;
		Action<IEnumerable<ParseObject>> loaded = list => othersLoaded++;
		// Counts how often the other players' achievements are loaded during cris's match, which
		// finishes the game.
		UserAchievementManager.onLoadOtherSuccessEvent += loaded;
		PlayMatch(Topic(2), "www");
		UserAchievementManager.onLoadOtherSuccessEvent -= loaded;
		Assert.Equal(1, othersLoaded);
		game = Row("SingleGame", (string)game["objectId"]);
		Assert.Equal(true, game["finish_game"]);
		// Ana answered everything right and is the only winner; the topic won is stored by name,
		// and TOPIC_03 is index 2.
		Assert.Equal(new object[] { ana }, game["id_of_winners"]);
		Assert.Equal(new[] { 1, 1, 0 }, Statistics(ana, "total_single_games_win", "total_all_games_win", "total_team_games_win"));
		Assert.Equal(new object[] { "TOPIC_03" }, Rows("UserStatistics").Single(s => ((ParseObject)s["user"]).ObjectId == ana)["topics_game_win"]);
		// Among the five statistics rows, only ana's has a win.
		Assert.Equal(new[] { 1, 0, 0, 0, 0 }, Rows("UserStatistics").Select(s => Convert.ToInt32(s["total_all_games_win"])).OrderDescending());
		Assert.Equal(new[] { 1, 1 }, new[] { Achievement.SINGLE_GAME, Achievement.TOPIC }.Select(type => Level(ana, type)));
		// Ana's single-game and topic achievements are the only achievement rows.
		Assert.Equal(2, Rows("UserAchievement").Count);

		// The winner's seat saved with the server out of reach: each refused save is tried once more, then the popup shows.
		foreach (string player in new[] { "dan", "eva", "fran" }) {
			Play.LogOut();
			Play.SignUp(player);
			if (player != "fran") {
				PlayMatch(Topic(4), "www");
			}
		}
		// Fran joins the topic-4 game opened by dan and eva, and the server is offline while the
		// third seat answers and saves.
		Play.Do(Topic(4), "wait 0.1");
		ParseServer.Offline = true;
		screen = Answer("ccc");
		ParseServer.Offline = false;
		Assert.Contains("== PopupErrorState (popup) ==\n  ErrorTitle: " + LocalizationApp.TextApp(ErrorManager.KEY_TITLE_OTHER), screen);
		// The failed save leaves no winners and counts no win for fran.
		Assert.Empty((IEnumerable<object>)Rows("SingleGame").Last()["id_of_winners"]);
		Assert.Equal(new[] { 0 }, Statistics(UserManager.LocalUser.ObjectId, "total_all_games_win"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ScoringGivesTheSpeedBonusSharesTiesLeavesGhostsOutAndRaisesAchievementsAtOneThreeAndNineWins()
	{
		Play.AtLogin();
		string[] players = { "ana", "bea", "cris" };
		string[] ids = new string[3];
		// In the first match ana (wcc) beats bea (wss), who is right as often but a second slower
		// each time. In the second both play wss, tie and share the win.
		string[][] answers = { new[] { "wcc", "wss", "www" }, new[] { "wss", "wss", "www" } };
		for (int m = 0; m < 2; m++) {
			for (int p = 0; p < 3; p++) {
				if (m == 0) {
					Play.SignUp(players[p]);
					ids[p] = UserManager.LocalUser.ObjectId;
				} else {
					// In the second match the players log in again with their accounts.
					Play.Do("type User " + players[p], "type Password secreto", "tap Enter OnLoginButtonAction", "wait 1");
				}
				PlayMatch(Topic(m), answers[m][p]);
				Play.LogOut();
			}
		}
		List<Dictionary<string, object>> games = Rows("SingleGame");
		Assert.Equal(new object[] { ids[0] }, games[0]["id_of_winners"]);
		Assert.Equal(new object[] { ids[0], ids[1] }, games[1]["id_of_winners"]);
		Assert.Equal(new[] { 2, 1, 0 }, ids.Select(id => Statistics(id, "total_single_games_win")[0]));

		Play.Do("type User ana", "type Password secreto", "tap Enter OnLoginButtonAction", "wait 1");
		PlayMatch(Topic(2), "www");
		// The ghosts' answers are drawn at random: with this seed one of them answers right and outscores ana.
		UnityEngine.Random.InitState(3);
		Dictionary<string, object> game = Row("SingleGame", CloseWithGhosts());
		// The ghosts are not listed as winners even when one outscores ana, and no win is counted
		// for them.
		Assert.Empty((IEnumerable<object>)game["id_of_winners"]);
		Assert.Equal(new[] { 0, 0, 2 }, new[] { AppGhost.GHOST_ID1, AppGhost.GHOST_ID2, ids[0] }.Select(id => Statistics(id, "total_all_games_win")[0]));

		for (int wins = 3; wins <= 9; wins++) {
			// (wins - 1) % 6 walks through the topics, so seven wins use topic 0. By six wins ana
			// has won topics 0 and 1 earlier and 2 to 5 here, which lifts the topic level to 3.
			PlayMatch(Topic((wins - 1) % 6), "ccc");
			CloseWithGhosts();
			Assert.Equal(wins, Statistics(ids[0], "total_single_games_win")[0]);
			Assert.Equal(wins >= 9 ? 3 : 2, Level(ids[0], Achievement.SINGLE_GAME));
			Assert.Equal(wins >= 6 ? 3 : 2, Level(ids[0], Achievement.TOPIC));
		}
		Assert.Empty(Engine.Exceptions);
	}
}
