/*
 * Exercises core pieces directly rather than only through the screens: a single game saved through
 * GameManager and read back, RootApp switching between two probe screens, the TestParse and
 * TestUserParse scripts reacting to key A, and UIViewport fitting a camera between two anchors.
 * Play.Do waits let the asynchronous server calls and frame updates run before the assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

public class CoreTests
{
	/// <summary>
	/// A screen that records the calls RootApp makes on it, and leaves hiding its object to RootApp.
	/// </summary>
	private class ProbeState : StateApp
	{
		/// <summary>
		/// Holds the calls in the order RootApp makes them, so the test can check the sequence as
		/// well as the set of calls.
		/// </summary>
		public readonly List<string> calls = new List<string>();

		public override void Activate()
		{
			calls.Add("Activate");
		}

		public override void Desactivate()
		{
			calls.Add("Desactivate");
		}
	}

	[Fact]
	public void SavedSingleGameIsReadBackForItsPlayer()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		// The three results are given in seconds; the saved seat stores them in milliseconds, so
		// 1.25 becomes 1250.
		GameManager.GameType = GameManager.GAME_TYPE.SINGLE_GAME;
		QuestionManager.SelectTopic((int)Question.TOPIC.TOPIC_03);
		GameManager.ResultFirst(1.25f, true);
		GameManager.ResultSecond(2.5f, false);
		GameManager.ResultThird(3.75f, true);
		bool saved = false;
		bool failed = false;
		// The save reports through callbacks, and the short wait lets it complete before the read
		// is started.
		GameManager.SaveGame(() => saved = true, true, () => failed = true);
		Play.Do("wait 0.1");
		List<ParseObject> found = null;
		// Asks for games in which this user holds the first seat.
		GameManager.ReadListSingleGame(UserManager.LocalUser, list => found = list.ToList(), SingleGame.USER_GAME_STATE_01);
		Play.Do("wait 0.1");

		Assert.True(saved);
		Assert.False(failed);
		// Assert.Single also checks that exactly one game was found for the player.
		SingleGame game = new SingleGame(Assert.Single(found));
		UserGameState seat = game.userGameState01;
		Assert.Equal(UserManager.LocalUser.ObjectId, seat.user.ObjectId);
		Assert.Equal("ana", seat.user.Username);
		Assert.True(seat.finishUser);
		Assert.Equal(new[] { true, false, true }, new[] { seat.question01Correct, seat.question02Correct, seat.question03Correct });
		Assert.Equal(new[] { 1250, 2500, 3750 }, new[] { seat.question01Time, seat.question02Time, seat.question03Time });
		// A single game that has just been saved has no second seat yet.
		Assert.Null(game.userGameState02);
		Assert.Equal(Question.TOPIC.TOPIC_03, game.topic);
		Assert.Equal(GameManager.Question01.id, game.idQuestion01);
		Assert.Equal(GameManager.Question02.id, game.idQuestion02);
		Assert.Equal(GameManager.Question03.id, game.idQuestion03);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ChangeStateHidesTheOldScreenAndShowsTheNew()
	{
		Play.AtLogin();
		// Each probe is registered under a state name before ChangeState is used, so RootApp
		// switches between these objects.
		ProbeState credit = Probe(StateReferenceApp.CREDIT);
		ProbeState profile = Probe(StateReferenceApp.PROFILE);

		RootApp.Instance.ChangeState(StateReferenceApp.TYPE_STATE.CREDIT, string.Empty);
		Assert.StartsWith("== CreditState ==", GameHost.Screen());
		RootApp.Instance.ChangeState(StateReferenceApp.TYPE_STATE.PROFILE, string.Empty);

		// The probe has no content, so the screen is only its header; carriage returns are removed
		// so the comparison does not depend on the platform's line endings.
		Assert.Equal("== ProfileState ==\n", GameHost.Screen().Replace("\r", string.Empty));
		// The first screen was activated and then deactivated, and RootApp hid its object.
		Assert.Equal(new[] { "Activate", "Desactivate" }, credit.calls);
		Assert.False(credit.gameObject.activeSelf);
		Assert.Equal(new[] { "Activate" }, profile.calls);
		Assert.True(profile.gameObject.activeSelf);
		Assert.Equal(StateReferenceApp.TYPE_STATE.PROFILE, RootApp.Instance.currentTypeState);
	}

	[Fact]
	public void TestParseSavesATeamOnKeyA()
	{
		Play.Fresh();
		new GameObject("Unnamed").AddComponent<TestParse>();
		new GameObject("Named").AddComponent<TestParse>().name = "Rojos";
		// Rows are counted beforehand so the rows added by key A can be picked out afterwards.
		int teams = ParseServer.Rows("Team").Count;

		Play.Do("wait 0.1");
		// Nothing is saved until the key is pressed.
		Assert.Equal(teams, ParseServer.Rows("Team").Count);
		Play.Do("key A", "wait 0.1");

		// The object named Unnamed saves the name "Equipo", and the renamed object saves its own
		// name.
		List<object> names = ParseServer.Rows("Team").Skip(teams).Select(row => row[Team.NAME_COLUMN]).ToList();
		Assert.Equal(2, names.Count);
		Assert.Contains("Equipo", names);
		Assert.Contains("Rojos", names);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TestUserParseLogsTheNextLogin()
	{
		Play.AtLogin();
		Play.SignUp("ana");
		new GameObject("TestUserParse").AddComponent<TestUserParse>();
		// Debug writes to standard error, so standard error is captured for the test and restored
		// in finally even when an assertion fails.
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		Debug.unityLogger.logEnabled = true;
		try {
			Play.Do("key A");
			UserManager.Login("ana", "secreto");
			Play.Do("wait 0.1");
		} finally {
			Console.SetError(error);
			Debug.unityLogger.logEnabled = false;
		}

		// The login made after key A is logged as a success with the username.
		Assert.Contains("Success!! ana", log.ToString());
		Assert.DoesNotContain("Fail!!!", log.ToString());
	}

	[Fact]
	public void UIViewportFitsItsCameraBetweenTheAnchors()
	{
		Play.Fresh();
		// The anchors are in pixels on a 1000 by 800 screen.
		UnityEngine.Screen.SetResolution(1000, 800, false);
		try {
			GameObject viewport = new GameObject("Viewport");
			Camera camera = viewport.AddComponent<Camera>();
			UIViewport script = viewport.AddComponent<UIViewport>();
			script.sourceCamera = new GameObject("Source").AddComponent<Camera>();
			// Anchors at (100, 600) and (500, 200) give x 100/1000 = 0.1, y 200/800 = 0.25, width
			// 400/1000 = 0.4 and height 400/800 = 0.5.
			script.topLeft = Anchor(100, 600);
			script.bottomRight = Anchor(500, 200);

			Play.Do("wait 0.02");

			Assert.Equal(new Rect(0.1f, 0.25f, 0.4f, 0.5f), camera.rect);
			Assert.Equal(0.5f, camera.orthographicSize);
		} finally {
			// Puts the default 640 by 960 resolution back so later tests see the usual screen.
			UnityEngine.Screen.SetResolution(640, 960, false);
		}
	}

	private static ProbeState Probe(string name)
	{
		GameObject go = new GameObject(name);
		ProbeState state = go.AddComponent<ProbeState>();
		// The object is hidden before registration, as RootApp shows a screen only when it becomes
		// the current state.
		go.SetActive(false);
		RootApp.Instance.AddStateGO(go);
		return state;
	}

	private static Transform Anchor(float x, float y)
	{
		Transform anchor = new GameObject("Anchor").transform;
		anchor.position = new Vector3(x, y, 0);
		return anchor;
	}
}
