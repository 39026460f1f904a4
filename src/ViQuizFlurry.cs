/*
 * Wraps analytics event logging through a static FlurryAnalytics instance. Init must be called
 * first to fetch the instance; until then every logging method only writes a warning to the Unity
 * console and sends nothing. Each parameterless method logs one fixed event name, and ExitApp also
 * attaches the screen the app was on as a "pantalla" parameter.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ViQuizFlurry 
{
	/// <summary>
	/// Stays null until Init runs; every method checks it before logging.
	/// </summary>
	public static FlurryAnalytics flurryInstance;
	
	/// <summary>
	/// Calling it again overwrites the field with whatever Instance returns.
	/// </summary>
	public static void Init(){
		flurryInstance = FlurryAnalytics.Instance();
	}
	
	/// <summary>
	/// As in every event method here, a missing instance means the event is dropped, not queued.
	/// </summary>
	public static void GameTest(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E1_game_test");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}
	
	public static void RepeatGameTest(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E2_repeat_game_test");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}
		
	public static void RegisterPushed(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E3_register_pushed");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}
	
	/// <summary>
	/// Logged as "E3.1_register_finished", so it shares the E3 number with RegisterPushed.
	/// </summary>
	public static void RegisterFinished(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E3.1_register_finished");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}

	public static void AlreadyHaveAccount(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E4_already_have_account");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}
	
	/// <summary>
	/// The single-game methods send the 3-players event names E5 and E6.
	/// </summary>
	public static void NewSingleGame(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E5_new_3_players_game");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}

	public static void FinishedSingleGame(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E6_finished_3_players_game");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}
	
	public static void NewTeamGame(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E7_new_team_game");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}

	public static void FinishedTeamGame(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E8_finished_team_game");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}
	
	public static void ProfilePushed(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E9_profile_pushed");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}
	
	public static void MyAccountPushed(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E10_my_account_pushed");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}

	/// <summary>
	/// Team events E11 to E13 log just the name; no team data is attached.
	/// </summary>
	public static void ChangeTeam(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E11_change_team");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}
	
	public static void CreateTeam(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E12_create_team");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}

	public static void JoinTeam(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E13_join_team");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}
	
	/// <summary>
	/// The medal events E14 to E16 use "win" names while the methods say Unlock; the strings are
	/// what get logged.
	/// </summary>
	public static void AchievementBronzeUnlock(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E14_win_bronze_medal");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}

	public static void AchievementSilverUnlock(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E15_win_silver_medal");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}
	
	public static void AchievementGoldUnlock(){
		if(flurryInstance != null)
			flurryInstance.LogEvent("E16_win_gold_medal");
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}

	/// <summary>
	/// Builds a one-entry dictionary keyed "pantalla" from the state and sends it with the exit
	/// event. Several states share a label: both list states report the same list label, and
	/// RESULT_GAME, SINGLE_GAME_REVIEW and TEAM_GAME_REVIEW all report the same review label, so
	/// those states can't be told apart in the data. Any other state falls to "Unknow".
	/// </summary>
	public static void ExitApp(StateReferenceApp.TYPE_STATE typeState){
		if(flurryInstance != null)
		{
			// A new dictionary is built on each call, so exactly one key is ever added and Add
			// never meets a duplicate.
			Dictionary<string, string> nameState = new Dictionary<string, string>();

			// The chain is checked in order and stops at the first match; e.g. TYPE_STATE.RANKING
			// adds "Ranking".
			if(typeState == StateReferenceApp.TYPE_STATE.ACHIEVEMENTS)
				nameState.Add("pantalla", "Logros");
			else if(typeState == StateReferenceApp.TYPE_STATE.DID_YOU_KNOW)
				nameState.Add("pantalla", "¿Sabias que?");
			else if(typeState == StateReferenceApp.TYPE_STATE.GAME_ANSWER_CORRECT)
				nameState.Add("pantalla", "Pregunta tipo 1");
			else if(typeState == StateReferenceApp.TYPE_STATE.GAME_IMAGE_CORRECT)
				nameState.Add("pantalla", "Pregunta tipo 2");
			else if(typeState == StateReferenceApp.TYPE_STATE.GAME_SAVING)
				nameState.Add("pantalla", "Guardando partida");
			else if(typeState == StateReferenceApp.TYPE_STATE.GAME_TOUCH_ANSWER_CORRECT)
				nameState.Add("pantalla", "Pregunta tipo 3");
			else if(typeState == StateReferenceApp.TYPE_STATE.LIST_SINGLE_GAME)
				nameState.Add("pantalla", "Lista de partidas");
			else if(typeState == StateReferenceApp.TYPE_STATE.LIST_TEAM_GAME)
				nameState.Add("pantalla", "Lista de partidas");
			else if(typeState == StateReferenceApp.TYPE_STATE.LOGIN)
				nameState.Add("pantalla", "Login");
			else if(typeState == StateReferenceApp.TYPE_STATE.MAIN_MENU)
				nameState.Add("pantalla", "Menu principal");
			else if(typeState == StateReferenceApp.TYPE_STATE.MY_ACCOUNT)
				nameState.Add("pantalla", "Mi Cuenta");
			else if(typeState == StateReferenceApp.TYPE_STATE.MY_TEAM)
				nameState.Add("pantalla", "Mi Equipo");
			else if(typeState == StateReferenceApp.TYPE_STATE.NEW_TEAM)
				nameState.Add("pantalla", "Nuevo Equipo");
			else if(typeState == StateReferenceApp.TYPE_STATE.PROFILE)
				nameState.Add("pantalla", "Mi Perfil");
			else if(typeState == StateReferenceApp.TYPE_STATE.RANKING)
				nameState.Add("pantalla", "Ranking");
			else if(typeState == StateReferenceApp.TYPE_STATE.REGISTER)
				nameState.Add("pantalla", "Registro");
			else if(typeState == StateReferenceApp.TYPE_STATE.RESET_PASSWORD)
				nameState.Add("pantalla", "Resetea la contraseña");
			else if(typeState == StateReferenceApp.TYPE_STATE.RESULT_GAME)
				nameState.Add("pantalla", "Review de partida");
			else if(typeState == StateReferenceApp.TYPE_STATE.SEARCH_OR_CREATE)
				nameState.Add("pantalla", "Uniendose a partida");
			else if(typeState == StateReferenceApp.TYPE_STATE.SINGLE_GAME_REVIEW)
				nameState.Add("pantalla", "Review de partida");
			else if(typeState == StateReferenceApp.TYPE_STATE.SPLASH)
				nameState.Add("pantalla", "Splash");
			else if(typeState == StateReferenceApp.TYPE_STATE.TEAM_GAME_REVIEW)
				nameState.Add("pantalla", "Review de partida");
			else if(typeState == StateReferenceApp.TYPE_STATE.TUTORIAL)
				nameState.Add("pantalla", "Tutorial");
			else if(typeState == StateReferenceApp.TYPE_STATE.TUTORIAL_END)
				nameState.Add("pantalla", "Fin tutorial");
			else
				nameState.Add("pantalla", "Unknow");

			// The event is sent before the console line, and only when the instance exists.
			flurryInstance.LogEvent("E17_exit_app", nameState);
			Debug.LogWarning("[FLURRY] E17_exit_app!!" + nameState);
		}
		else
			Debug.LogWarning("[FLURRY] No has iniciado sesion!!");
	}
}
