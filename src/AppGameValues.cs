using UnityEngine;

/// <summary>
/// PATH_IMAGES keeps its trailing slash so an image name can be appended directly.
/// </summary>
public class AppGameValues
{
	//tiempos para el temporizador del juego para cada question type
	public static readonly float TIME_QUESTION_TYPE_01=20;
	public static readonly float TIME_QUESTION_TYPE_02=15;
	public static readonly float TIME_QUESTION_TYPE_03=25;
	
	//PATH DONDE SE ENCUENTRAN LOS ASSETS
	public static readonly string PATH_IMAGES="Questions/Textures/";
}
