/*
 * Names every app screen and popup twice: once as a string constant holding its state name, and
 * once as a member of TYPE_STATE or POPUP_TYPE_STATE. The enums and the strings are not linked by
 * position. ViQuizRootApp pairs them explicitly in dictionaries, so a new state needs a constant,
 * an enum member and a registration there.
 */
using UnityEngine;

public class StateReferenceApp
{
	/// <summary>
	/// Values do not always follow field names, e.g. TUTORIAL_END is "EndTutorialState" and
	/// ACHIEVEMENTS is "AchievementState", so copy the string rather than derive it.
	/// </summary>
	public static readonly string SPLASH				= "SplashState";
	public static readonly string LOGIN					= "LoginState";
	public static readonly string RESET_PASSWORD		= "ResetPasswordState";
	public static readonly string GAME_ANSWER_CORRECT	= "GameAnswerCorrectState";
	public static readonly string GAME_IMAGE_CORRECT	= "GameImageCorrectState";
	public static readonly string GAME_TOUCH_ANSWER_CORRECT = "GameTouchAnswerCorrectState";
	public static readonly string GAME_SAVING			= "GameSavingState";
	public static readonly string REGISTER 				= "RegisterState";
	public static readonly string MAIN_MENU 			= "MainMenuState";
	public static readonly string LIST_SINGLE_GAME		= "ListSingleGameState";
	/// <summary>
	/// Empty, like DID_YOU_KNOW, TEAM_GAME_REVIEW and POPUP_OPTIONS; none of these four types is
	/// registered by ViQuizRootApp.
	/// </summary>
	public static readonly string LIST_TEAM_GAME		= string.Empty;
	public static readonly string SEARCH_OR_CREATE		= "SearchOrCreateState";
	public static readonly string MY_ACCOUNT			= "MyAccountState";
	public static readonly string MY_TEAM				= "MyTeamState";
	public static readonly string RANKING  				= "RankingState";
	public static readonly string ACHIEVEMENTS  		= "AchievementState";
	public static readonly string NEW_TEAM				= "NewTeamState";
	public static readonly string DID_YOU_KNOW			= string.Empty;
	public static readonly string SINGLE_GAME_REVIEW    = "SingleGameReviewState";
	public static readonly string TEAM_GAME_REVIEW      = string.Empty;
	public static readonly string RESULT_GAME			= "ResultGameState";
	public static readonly string TUTORIAL				= "TutorialState";
	public static readonly string TUTORIAL_END			= "EndTutorialState";
	public static readonly string CREDIT				= "CreditState";
	public static readonly string PROFILE				= "ProfileState";

	//////////////////////////////////////
	/// POPUPS
	//////////////////////////////////////
	public static readonly string POPUP_ALERT			= "PopupErrorState";
	public static readonly string POPUP_OPTIONS			= string.Empty;
	public static readonly string POPUP_ACHIEVEMENT		= "PopupAchievementState";

	//////////////////////////////////////////////
	/// ENUMERATORS
	//////////////////////////////////////////////
	public enum TYPE_STATE {
		/// <summary>
		/// Member order differs from the constants above and from registration order, so types must
		/// be mapped by name through the dictionaries, never by numeric value; SPLASH, as 0, is the
		/// enum's default.
		/// </summary>
		SPLASH,
		LOGIN,
		GAME_ANSWER_CORRECT,
		GAME_IMAGE_CORRECT,
		GAME_TOUCH_ANSWER_CORRECT,
		REGISTER,
		MAIN_MENU,
		LIST_SINGLE_GAME,
		LIST_TEAM_GAME,
		TUTORIAL,
		MY_ACCOUNT,
		MY_TEAM,
		RANKING,
		ACHIEVEMENTS,
		NEW_TEAM,
		DID_YOU_KNOW,
		SINGLE_GAME_REVIEW,
		TEAM_GAME_REVIEW,
		RESET_PASSWORD,
		GAME_SAVING,
		RESULT_GAME,
		SEARCH_OR_CREATE,
		TUTORIAL_END,
		PROFILE,
		CREDIT
	}

	public enum POPUP_TYPE_STATE {
		POPUP_ALERT,
		POPUP_OPTIONS,
		POPUP_ACHIEVEMENT
	}
}
