using UnityEngine;

/// <summary>
/// Each GHOST_IDn pairs with GHOSTn_TEAM; keep the pairs matched.
/// </summary>
public class AppGhost
{
	//IDENTIFICADORES DE LOS 2 GHOSTS
	public static readonly string GHOST_ID1="oZuXRDUjh4";//PHANTOM
	public static readonly string GHOST_ID2="xLEhhuqeJx";//GHOSTIERS
	
	//NOMBRE REGISTRADOS EN PARSE
	public static readonly string GHOST1_TEAM="The Phantoms";//PHANTOM
	public static readonly string GHOST2_TEAM="The Ghostiers";//GHOSTIERS
}
