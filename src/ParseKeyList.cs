/*
 * Holds two Inspector-editable Parse application ID and .NET key pairs, one for the main app and
 * one for tests.
 */
using UnityEngine;

public class ParseKeyList : MonoBehaviour {

	public string ViQuizApplicationIDParse = "YOUR_PARSE_APPLICATION_ID";
	public string ViQuizDotnetIDParse = "YOUR_PARSE_DOTNET_KEY";

	public string TestApplicationIDParse = "YOUR_TEST_PARSE_APPLICATION_ID";
	public string TestDotnetIDParse = "YOUR_TEST_PARSE_DOTNET_KEY";
}
