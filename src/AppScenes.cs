/*
 * Holds the scene name strings for login, main menu and game.
 */
using UnityEngine;

public class AppScenes
{	
	public static readonly string SCENE_LOGIN="Login";
	public static readonly string SCENE_MAIN_MENU="MainMenu";	
	public static readonly string SCENE_GAME="Game";
}
