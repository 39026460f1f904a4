/*
 * Formats a count of seconds as a zero-padded MM:SS string.
 */
using UnityEngine;
using DG.Tweening;
using Ionic.Zlib;
using Ionic.Zip;
using LitJson;

public static class Utils
{
	public static string TransformSecondsInTimer(float totalSeconds)
	{
		float remainder = totalSeconds % 60;
		// Minutes are floored only when printed: 125 gives remainder 5 and minutes 2.08, hence
		// "02:05"; 6000 or more yields three-digit minutes.
		float minutes  = totalSeconds /60;

		string strSeconds = string.Empty;
		string strMinutes = string.Empty;

		if(remainder < 10) {
			strSeconds = "0"+Mathf.FloorToInt(remainder).ToString();
		}
		else {
			strSeconds = Mathf.FloorToInt(remainder).ToString();
		}

		if(minutes < 10) {
			strMinutes = "0"+Mathf.FloorToInt(minutes).ToString();
		}
		else {
			strMinutes = Mathf.FloorToInt(minutes).ToString();
		}

		return strMinutes+":"+strSeconds;
	}
}
