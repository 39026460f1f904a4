using UnityEngine;

/// <summary>
/// Sits on a UILabel and shows the localized text of its key.
/// </summary>
public class LocaliceLabelBehavior : MonoBehaviour {

	public string key = string.Empty;

	private void Awake() {
		if(key != string.Empty) {
			UpdateKey(key);
		}
	}

	public void UpdateKey(string newKey) {
		key = newKey;
		GetComponent<UILabel>().text = LocalizationApp.TextApp(key);
	}
}
