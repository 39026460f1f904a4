// The host example: the game's scenes, built in code as Unity builds them from its scene files.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the game's scenes in code, as Unity builds them from its scene files: each screen an
/// inactive object named as in StateReferenceApp, registered by the scene's StateManager, with its
/// inspector fields filled with widgets. Captions are localization keys (an unknown key shows as is).
/// </summary>
public static class Scenes
{
	private static List<GameObject> states;
	private static List<GameObject> popups;

	/// <summary>
	/// The scene names map to builders that Engine runs when a scene loads. GameHost.Start calls
	/// this only the first time, guarded by its scenesRegistered flag.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(AppScenes.SCENE_LOGIN, BuildLogin);
		Engine.RegisterScene(AppScenes.SCENE_MAIN_MENU, BuildMainMenu);
		Engine.RegisterScene(AppScenes.SCENE_GAME, BuildGame);
	}

	/// <summary>
	/// The first scene: the app's root object.
	/// </summary>
	public static void BuildBoot()
	{
		// The boot scene is one root object carrying the app root and the exit detector.
		// GameHost.Start hands this builder to Engine.Boot and then runs one frame.
		GameObject app = new GameObject("ViQuizRootApp");
		app.AddComponent<ViQuizRootApp>();
		app.AddComponent<ExitAppDetector>();
	}

	/// <summary>
	/// Begin must come before the first State or Popup call, because those append to the lists that
	/// Begin resets. End must come last, so that the StateManager receives every screen built here.
	/// </summary>
	private static void BuildLogin()
	{
		Begin();
		// State returns the added component, so the screen's inspector fields can be filled
		// directly. Labels that aren't stored still show on the screen and can be tapped by name.
		SplashState splash = State<SplashState>(StateReferenceApp.SPLASH);
		Label(splash, "Loading", "splash_loading");

		LoginState login = State<LoginState>(StateReferenceApp.LOGIN);
		Label(login, "Title", "login_title");
		login.inputUser = Input(login, "User");
		login.inputPassword = Input(login, "Password");
		Button(login, "Enter", "login_enter");
		Button(login, "Register", "login_register");
		Button(login, "Forgot", "login_forgot");

		RegisterState register = State<RegisterState>(StateReferenceApp.REGISTER);
		Label(register, "Title", "register_title");
		register.inputUser = Input(register, "User");
		register.inputPassword = Input(register, "Password");
		register.inputRepeatPassword = Input(register, "RepeatPassword");
		register.inputEmail = Input(register, "Email");
		Label(register, "AvatarTitle", "register_avatar");
		// Register keeps only the grid from the scroll's tuple; the scroll view object itself is
		// not stored.
		register.scrollGrid = Scroll(register, "Avatars").Item2;
		// AvatarEntry returns the result of Engine.Prefab, a template for the state's avatar
		// entries. It is built separately from the one that My account gets.
		register.scrollEntryPrefab = AvatarEntry();
		Button(register, "Send", "register_send");
		Button(register, "Back", "back");

		ResetPasswordState reset = State<ResetPasswordState>(StateReferenceApp.RESET_PASSWORD);
		Label(reset, "Title", "resetpassword_title");
		reset.inputEmail = Input(reset, "Email");
		Button(reset, "Send", "resetpassword_send");
		Button(reset, "Back", "back");

		TutorialState tutorial = State<TutorialState>(StateReferenceApp.TUTORIAL);
		// The splash sprite starts as the current page. The three numbered pages below start
		// inactive, and Collect skips inactive objects, so they don't show until activated.
		tutorial.currentTutorialPage = Sprite(tutorial, "TutorialSplash", "tutorial_splash").gameObject;
		tutorial.tutorialsPages = new GameObject[3];
		// The loop builds TutorialPage1 to TutorialPage3 with sprites tutorial_01 to tutorial_03.
		// Each page gets its own Next button as a child, so Screen lists only the Next of an
		// active page. If two pages were active, Visible would name them Next#1 and Next#2.
		for (int i = 0; i < 3; i++) {
			tutorial.tutorialsPages[i] = Sprite(tutorial, "TutorialPage" + (i + 1), "tutorial_0" + (i + 1)).gameObject;
			tutorial.tutorialsPages[i].SetActive(false);
			// A Transform is a Component, so the page's transform serves as the parent here.
			Button(tutorial.tutorialsPages[i].transform, "Next", "tutorial_next");
		}

		// Each scene builds its own error popup, since each scene gets its own StateManager in
		// End.
		PopupError();
		End();
	}

	private static void BuildMainMenu()
	{
		Begin();
		MainMenuState menu = State<MainMenuState>(StateReferenceApp.MAIN_MENU);
		// The switcher is a bare UISlider with no label, so the host drives it with "set Switcher
		// NUMBER".
		menu.switcher = Go("Switcher", menu).AddComponent<UISlider>();
		Button(menu, "Random", "Aleatorio");
		// i runs from 1 to 6, giving buttons Topic1 to Topic6 with keys TOPIC_01 to TOPIC_06.
		for (int i = 1; i <= 6; i++) {
			Button(menu, "Topic" + i, "TOPIC_0" + i);
		}
		Button(menu, "Games", "Mis partidas");
		Button(menu, "Profile", "Perfil");

		SearchOrCreateState search = State<SearchOrCreateState>(StateReferenceApp.SEARCH_OR_CREATE);
		search.spinerGO = Sprite(search, "Spinner", "spinner").gameObject;

		ListSingleGameState list = State<ListSingleGameState>(StateReferenceApp.LIST_SINGLE_GAME);
		// GetComponent finds a LocaliceLabelBehavior only because a non-null key was passed. With
		// a null key, Label adds none and this field would be null.
		list.labelTitle = Label(list, "Title", "listsinglegame_title").GetComponent<LocaliceLabelBehavior>();
		list.labelButtonType = Button(list, "TypeButton", "listsinglegame_teams").GetComponent<LocaliceLabelBehavior>();
		// A null key leaves the label without a localization component, so its text is whatever
		// the state writes.
		list.labelTest = Label(list, "Test", null);
		list.spinerGO = Sprite(list, "Spinner", "spinner").gameObject;
		System.Tuple<GameObject, UIGrid> games = Scroll(list, "Games");
		list.scrollGO = games.Item1;
		list.scrollGrid = games.Item2;
		// Both game entries share one layout of five labels; only the entry component differs.
		list.entrySingleGamePrefab = GameEntry<SingleGameScrollEntry>("SingleGameEntry");
		list.entryTeamGamePrefab = GameEntry<TeamGameScrollEntry>("TeamGameEntry");
		Button(list, "Back", "back");

		SingleGameReviewState review = State<SingleGameReviewState>(StateReferenceApp.SINGLE_GAME_REVIEW);
		review.stats1 = Review(review, "P1");
		review.stats2 = Review(review, "P2");
		review.stats3 = Review(review, "P3");
		review.backgroundLoadingGO = Sprite(review, "Loading", "spinner").gameObject;
		Button(review, "Back", "back");

		ProfileState profile = State<ProfileState>(StateReferenceApp.PROFILE);
		System.Tuple<GameObject, UIGrid> badges = Scroll(profile, "Badges");
		profile.scrollAchievementsGO = badges.Item1;
		profile.scrollAchievementsGrid = badges.Item2;
		profile.labelOfRanking = Label(profile, "RankingTitle", "profile_wins").GetComponent<LocaliceLabelBehavior>();
		// The ranking tab sprite starts with the sprite name "1".
		profile.spriteRankingScroll = Sprite(profile, "RankingTab", "1");
		profile.labelPosition = Label(profile, "MyPosition", null);
		System.Tuple<GameObject, UIGrid> rankings = Scroll(profile, "Rankings");
		profile.scrollRankingGO = rankings.Item1;
		profile.scrollRankingGrid = rankings.Item2;
		profile.spinerGO = Sprite(profile, "Spinner", "spinner").gameObject;
		profile.entryRankingPrefab = RankingEntry();
		// The badge prefab is built inline: its ScrollAchievementEntry points at the UISprite on
		// the same object.
		GameObject badge = new GameObject("Badge");
		badge.AddComponent<UISprite>();
		badge.AddComponent<ScrollAchievementEntry>().spriteAchievement = badge.GetComponent<UISprite>();
		profile.entryAchievementPrefab = Engine.Prefab(badge);
		// Both achievement lists start empty rather than null.
		profile.listAchievements = new List<GameObject>();
		profile.listAchievementsInScroll = new List<GameObject>();
		Button(profile, "Wins", "profile_wins");
		Button(profile, "Correct", "profile_answersok");
		Button(profile, "Speed", "profile_time");
		Button(profile, "Teams", "Equipos");
		Button(profile, "MyAccount", "Mi cuenta");
		Button(profile, "About", "credit_title");
		Button(profile, "Back", "back");

		RankingState ranking = State<RankingState>(StateReferenceApp.RANKING);
		ranking.labelPosition = Label(ranking, "MyPosition", null);
		System.Tuple<GameObject, UIGrid> rankingRows = Scroll(ranking, "Rankings");
		ranking.scrollGO = rankingRows.Item1;
		ranking.scrollGrid = rankingRows.Item2;
		ranking.spinerGO = Sprite(ranking, "Spinner", "spinner").gameObject;
		ranking.entryRankingPrefab = RankingEntry();
		Button(ranking, "Wins", "profile_wins");
		Button(ranking, "Correct", "profile_answersok");
		Button(ranking, "Speed", "profile_time");
		Button(ranking, "Back", "back");

		CreditState credit = State<CreditState>(StateReferenceApp.CREDIT);
		Label(credit, "Title", "credit_title");
		Label(credit, "Credits", "credit_text");
		Button(credit, "Back", "back");

		MyAccountState account = State<MyAccountState>(StateReferenceApp.MY_ACCOUNT);
		account.inputNameUser = Input(account, "Name");
		// Empty sprite names make these sprites show nothing until the state sets one. Describe
		// still prints an enabled one, as "Frame []".
		account.spriteFrameAvatar = Sprite(account, "Frame", string.Empty);
		account.spriteAvatarSelected = Sprite(account, "Avatar", string.Empty);
		account.iconBronzeGO = Sprite(account, "MedalBronze", "medalla_bronce").gameObject;
		account.iconSilverGO = Sprite(account, "MedalSilver", "medalla_plata").gameObject;
		account.iconGoldGO = Sprite(account, "MedalGold", "medalla_oro").gameObject;
		account.singleAchievement = Sprite(account, "BadgeSingle", string.Empty);
		account.teamAchievement = Sprite(account, "BadgeTeam", string.Empty);
		account.topicAchievement = Sprite(account, "BadgeTopic", string.Empty);
		account.labelNameTeam = Label(account, "Team", null);
		// The ChangeTeam caption's localization component is stored, so the state can reach that
		// button's caption through it.
		account.labelButtonChangeTeam = Button(account, "ChangeTeam", "myaccount_join").GetComponent<LocaliceLabelBehavior>();
		System.Tuple<GameObject, UIGrid> avatars = Scroll(account, "Avatars");
		account.scrollGO = avatars.Item1;
		account.scrollView = avatars.Item1.GetComponent<UIScrollView>();
		account.scrollGrid = avatars.Item2;
		account.scrollEntryPrefab = AvatarEntry();
		Button(account, "Logout", "Cerrar sesión");
		Button(account, "Back", "back");

		MyTeamState team = State<MyTeamState>(StateReferenceApp.MY_TEAM);
		team.labelActualTeam = Label(team, "CurrentTeam", null);
		// This field holds a UIInput, which "type Search TEXT" fills.
		team.labelSearch = Input(team, "Search");
		Button(team, "SearchButton", "Buscar");
		team.spinerGO = Sprite(team, "Spinner", "spinner").gameObject;
		System.Tuple<GameObject, UIGrid> teams = Scroll(team, "Teams");
		team.scrollGO = teams.Item1;
		team.scrollGrid = teams.Item2;
		// The team entry is both a button and the holder of two unlocalized labels, then made a
		// prefab.
		GameObject teamEntry = new GameObject("TeamEntry");
		TeamScrollEntry teamScrollEntry = teamEntry.AddComponent<TeamScrollEntry>();
		teamEntry.AddComponent<UIButton>();
		teamScrollEntry.labelName = Label(teamEntry.transform, "TeamName", null);
		teamScrollEntry.labelWins = Label(teamEntry.transform, "TeamWins", null);
		team.entryTeamPrefab = Engine.Prefab(teamEntry);
		Button(team, "NewTeam", "Nuevo equipo");
		Button(team, "Back", "back");

		NewTeamState newTeam = State<NewTeamState>(StateReferenceApp.NEW_TEAM);
		newTeam.labelName = Input(newTeam, "Name");
		// The Save button's UIButton is stored, and GameHost.Tap refuses a tap while that
		// component is disabled.
		newTeam.botonSave = Button(newTeam, "Save", "Guardar").GetComponent<UIButton>();
		Button(newTeam, "Back", "back");

		PopupError();
		// Only the main menu scene builds the achievement popup. The other scenes have the error
		// popup alone.
		PopupAchievementState achievement = Popup<PopupAchievementState>(StateReferenceApp.POPUP_ACHIEVEMENT);
		achievement.spriteAchievement = Sprite(achievement, "Medal", string.Empty);
		// Label with a null key adds no LocaliceLabelBehavior, so one is added here without a key
		// for the field to hold.
		achievement.labelNameAchievement = Label(achievement, "Achievement", null).gameObject.AddComponent<LocaliceLabelBehavior>();
		Button(achievement, "OK", "popuperror_ok");
		End();
	}

	private static void BuildGame()
	{
		Begin();
		GameAnswerCorrectState text = State<GameAnswerCorrectState>(StateReferenceApp.GAME_ANSWER_CORRECT);
		QuestionHeader(text);
		// Three answer buttons, one per slot of listGameAnswerButton.
		text.listGameAnswerButton = new GameAnswerButton[3];
		for (int i = 0; i < 3; i++) {
			GameObject go = AnswerButton(text, "Answer" + (i + 1));
			GameAnswerButton button = go.AddComponent<GameAnswerButton>();
			button.labelAnswer = Label(go.transform, go.name + "Text", null);
			button.labelDescriptionAnswer = Label(go.transform, go.name + "Description", null);
			// The description label starts disabled, and Describe prints a disabled label's text
			// not at all.
			button.labelDescriptionAnswer.enabled = false;
			text.listGameAnswerButton[i] = button;
		}

		GameImageCorrectState image = State<GameImageCorrectState>(StateReferenceApp.GAME_IMAGE_CORRECT);
		QuestionHeader(image);
		image.listGameImageButton = new GameImageButton[4];
		// There are six colours, one per topic. Index t is paired with the enum value
		// (Question.TOPIC)t, so colour 0 goes with topic 0, and so on.
		Color[] topicColors = { new Color(0.9f, 0.2f, 0.3f), new Color(1f, 0.6f, 0.1f), new Color(0.2f, 0.6f, 0.9f), new Color(0.3f, 0.8f, 0.3f), new Color(0.6f, 0.3f, 0.8f), new Color(1f, 0.85f, 0.1f) };
		for (int i = 0; i < 4; i++) {
			GameObject go = Go("Image" + (i + 1), image);
			go.AddComponent<UIButton>();
			go.AddComponent<Collider>();
			GameImageButton button = go.AddComponent<GameImageButton>();
			button.textureFrame = Sprite(go.transform, go.name + "Frame", "marco_imagen");
			// The frame sprite starts disabled, so Describe leaves it out of the screen until it
			// is enabled.
			button.textureFrame.enabled = false;
			// Describe prints the picture's texture name only once the UITexture has a
			// mainTexture.
			button.textureImage = Go(go.name + "Picture", go.transform).AddComponent<UITexture>();
			button.labelDescriptionAnswer = Label(go.transform, go.name + "Description", null);
			button.labelDescriptionAnswer.enabled = false;
			button.listColorTopics = new GameImageButton.PairColorTopic[6];
			for (int t = 0; t < 6; t++) {
				button.listColorTopics[t] = new GameImageButton.PairColorTopic { topic = (Question.TOPIC)t, color = topicColors[t] };
			}
			image.listGameImageButton[i] = button;
		}

		GameTouchAnswerCorrectState touch = State<GameTouchAnswerCorrectState>(StateReferenceApp.GAME_TOUCH_ANSWER_CORRECT);
		QuestionHeader(touch);
		// Five touch buttons match the five answers that GameTouchAnswerCorrectState.Activate
		// deals out.
		touch.listGameTouchAnswerButton = new GameTouchAnswerButton[5];
		for (int i = 0; i < 5; i++) {
			GameObject go = AnswerButton(touch, "Touch" + (i + 1));
			GameTouchAnswerButton button = go.AddComponent<GameTouchAnswerButton>();
			button.labelAnswer = Label(go.transform, go.name + "Text", null);
			touch.listGameTouchAnswerButton[i] = button;
		}

		GameSavingState saving = State<GameSavingState>(StateReferenceApp.GAME_SAVING);
		Label(saving, "Title", "saving_title");
		Label(saving, "DidYouKnowTitle", "saving_didyouknow");
		// The label stored here is the one GameSavingState fills with
		// GameManager.GetDidYouKnowText.
		saving.labelDidYouKnow = Label(saving, "DidYouKnow", null);

		EndTutorialState endTutorial = State<EndTutorialState>(StateReferenceApp.TUTORIAL_END);
		Label(endTutorial, "Title", "endtutorial_title");
		Button(endTutorial, "Register", "endtutorial_register");
		Button(endTutorial, "PlayAgain", "endtutorial_playagain");
		Button(endTutorial, "HaveAccount", "endtutorial_haveaccount");

		PopupError();
		End();
	}

	#region Builders
	/// <summary>
	/// The lists are fresh for each scene, so a StateManager never receives screens from an earlier
	/// build.
	/// </summary>
	private static void Begin()
	{
		states = new List<GameObject>();
		popups = new List<GameObject>();
	}

	/// <summary>
	/// The scene's StateManager, registering its screens and popups when it wakes.
	/// </summary>
	private static void End()
	{
		// The StateManager is a root object without a StateApp, so Visible never lists it. The
		// arrays are copied now, so screens made after End would not reach it.
		StateManager manager = new GameObject("StateManager").AddComponent<StateManager>();
		manager.statesGO = states.ToArray();
		manager.popupStatesGO = popups.ToArray();
	}

	private static T State<T>(string name) where T : StateApp
	{
		GameObject go = new GameObject(name);
		// Screens start inactive. Visible lists only active root objects with a StateApp, so a
		// screen appears once something activates it.
		go.SetActive(false);
		states.Add(go);
		return go.AddComponent<T>();
	}

	private static T Popup<T>(string name) where T : StateApp
	{
		// A popup is built as a state first, then moved from states to popups, so it ends up only
		// in popupStatesGO.
		T popup = State<T>(name);
		states.Remove(popup.gameObject);
		popups.Add(popup.gameObject);
		return popup;
	}

	private static void PopupError()
	{
		PopupErrorState popup = Popup<PopupErrorState>(StateReferenceApp.POPUP_ALERT);
		popup.labelTitle = Label(popup, "ErrorTitle", null);
		popup.labelDescription = Label(popup, "ErrorDescription", null);
		Button(popup, "OK", "popuperror_ok");
	}

	private static GameObject Go(string name, Component parent)
	{
		GameObject go = new GameObject(name);
		// Taking a Component lets either a state component or a Transform serve as the parent.
		go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>
	/// A label; with a key it shows that key's localized text.
	/// </summary>
	private static UILabel Label(Component parent, string name, string key)
	{
		GameObject go = Go(name, parent);
		UILabel label = go.AddComponent<UILabel>();
		// With a key, the LocaliceLabelBehavior supplies the localized text. Without one, the
		// label stays empty until code sets it.
		if (key != null) {
			go.AddComponent<LocaliceLabelBehavior>().key = key;
		}
		return label;
	}

	private static UILabel Button(Component parent, string name, string key)
	{
		// A button is a label plus a UIButton. It returns the UILabel so callers can fetch either
		// component from it.
		UILabel label = Label(parent, name, key);
		label.gameObject.AddComponent<UIButton>();
		return label;
	}

	private static UISprite Sprite(Component parent, string name, string spriteName)
	{
		UISprite sprite = Go(name, parent).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	private static UIInput Input(Component parent, string name)
	{
		return Go(name, parent).AddComponent<UIInput>();
	}

	/// <summary>
	/// A scroll view holding a grid.
	/// </summary>
	private static System.Tuple<GameObject, UIGrid> Scroll(Component parent, string name)
	{
		GameObject scroll = Go(name, parent);
		scroll.AddComponent<UIScrollView>();
		// The grid is a child named after the scroll plus "Grid", so "Avatars" gets "AvatarsGrid".
		return System.Tuple.Create(scroll, Go(name + "Grid", scroll.transform).AddComponent<UIGrid>());
	}

	/// <summary>
	/// The topic, question and timer that the three question screens share.
	/// </summary>
	private static void QuestionHeader(dynamic state)
	{
		// state is dynamic because the three question states share these field names. The
		// assignments bind at run time, so a state without one of these fields fails while the
		// scene is built.
		state.iconTopic = Sprite(state, "Icon", string.Empty);
		state.labelTopic = Label(state, "Topic", null);
		state.labelQuestion = Label(state, "Question", null);
		state.labelTime = Label(state, "Time", null);
		state.sliderTime = Go("Timer", state).AddComponent<UISlider>();
	}

	private static GameObject AnswerButton(Component parent, string name)
	{
		GameObject go = Go(name, parent);
		// Answer buttons carry the answer-button sprite on the button object itself, with their
		// labels added as children by the caller.
		go.AddComponent<UISprite>().spriteName = "boton_respuesta";
		go.AddComponent<UIButton>();
		go.AddComponent<Collider>();
		return go;
	}
	#endregion

	#region Prefabs
	/// <summary>
	/// The avatar image is the root's own UISprite. The Selected marker child stays inactive until
	/// AvatarScrollEntry.AvatarSelected gets that sprite's name.
	/// </summary>
	private static GameObject AvatarEntry()
	{
		GameObject go = new GameObject("AvatarEntry");
		go.AddComponent<UIButton>();
		AvatarScrollEntry entry = go.AddComponent<AvatarScrollEntry>();
		entry.spriteAvatar = go.AddComponent<UISprite>();
		entry.selectedGO = Sprite(go.transform, "Selected", "marco_seleccion").gameObject;
		entry.selectedGO.SetActive(false);
		return Engine.Prefab(go);
	}

	private static GameObject GameEntry<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<UIButton>();
		// entry is dynamic because the single and team entries share these label field names. T is
		// constrained only to Component, so the fields are bound at run time.
		dynamic entry = go.AddComponent<T>();
		entry.labelTopic = Label(go.transform, "GameTopic", null);
		entry.labelPlayer01 = Label(go.transform, "GamePlayer1", null);
		entry.labelPlayer02 = Label(go.transform, "GamePlayer2", null);
		entry.labelPlayer03 = Label(go.transform, "GamePlayer3", null);
		entry.labelResult = Label(go.transform, "GameResult", null);
		return Engine.Prefab(go);
	}

	private static GameObject RankingEntry()
	{
		// Each ranking row is three unlocalized labels: position, name and value.
		GameObject go = new GameObject("RankingEntry");
		RankingScrollEntry entry = go.AddComponent<RankingScrollEntry>();
		entry.labelPosition = Label(go.transform, "RowPosition", null);
		entry.labelName = Label(go.transform, "RowName", null);
		entry.labelValue = Label(go.transform, "RowValue", null);
		return Engine.Prefab(go);
	}

	private static ReviewUserInfo Review(Component parent, string prefix)
	{
		// The prefix keeps each player's widget names distinct, so "P1" gives P1Avatar, P1Nick and
		// so on. Find can then reach them without a #N suffix.
		ReviewUserInfo info = Go(prefix, parent).AddComponent<ReviewUserInfo>();
		info.avatar = Sprite(info, prefix + "Avatar", string.Empty);
		info.nick = Label(info, prefix + "Nick", null);
		info.victory = Sprite(info, prefix + "Result", string.Empty);
		info.time01 = Label(info, prefix + "Time1", null);
		info.spriteQuestion01 = Sprite(info, prefix + "Answer1", string.Empty);
		info.time02 = Label(info, prefix + "Time2", null);
		info.spriteQuestion02 = Sprite(info, prefix + "Answer2", string.Empty);
		info.time03 = Label(info, prefix + "Time3", null);
		info.spriteQuestion03 = Sprite(info, prefix + "Answer3", string.Empty);
		info.achievementSolo = Sprite(info, prefix + "BadgeSingle", string.Empty);
		info.achievementTeam = Sprite(info, prefix + "BadgeTeam", string.Empty);
		info.achievementTopic = Sprite(info, prefix + "BadgeTopic", string.Empty);
		// These are the win and loss colours for this player's block.
		info.colorVictory = new Color(1f, 0.85f, 0.1f);
		info.colorDefeat = new Color(0.5f, 0.5f, 0.5f);
		return info;
	}
	#endregion
}
