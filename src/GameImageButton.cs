/*
 * Drives one image answer button. InitImageButton loads the image through GameManager, stores the
 * callback and correctness, and re-enables the parts that a previous ImageAction hid. A click goes
 * through OnImageButtonAction, which sets pressed before invoking the callback. ImageAction then
 * locks the button and frames the correct or chosen image, or hides the others.
 */
using UnityEngine;

public class GameImageButton : MonoBehaviour {

	public readonly static string KEY_CORRECT_DESCRIPTION = "gameanswercorrect_correct";
	public readonly static string KEY_INCORRECT_DESCRIPTION = "gameanswercorrect_incorrect";

	public readonly static Color COLOR_INCORRECT = Color.black;

	/// <summary>
	/// Editor-set pair. listColorTopics is indexed by the topic's enum value, so entry 0 must hold
	/// TOPIC_01's color, and so on for each topic used.
	/// </summary>
	[System.Serializable]
	public class PairColorTopic
	{
		public Question.TOPIC topic;
		public Color color;
	}

	public UISprite textureFrame;
	public UITexture textureImage;
	public UILabel labelDescriptionAnswer;
	public PairColorTopic[] listColorTopics;

	private System.Action actionOnClick;
	private bool correctAnswer = false;
	private bool pressed = false;

	private UIButton uiButton;
	private Collider thisCollider;

	// --------------------------------------
	// ------------AWAKE / START-------------
	public void InitImageButton(System.Action action, string imageName, bool correct) {

		this.actionOnClick = action;
		this.textureImage.mainTexture = GameManager.LoadImage(imageName);
		this.correctAnswer = correct;
		pressed = false;

		this.uiButton = this.GetComponent<UIButton>();
		this.thisCollider = this.GetComponent<Collider>();

		// What ImageAction turned off or marked for an earlier question is reset.
		this.textureImage.enabled = true;
		this.uiButton.enabled = true;
		this.thisCollider.enabled = true;
		this.textureFrame.enabled = false;
		this.labelDescriptionAnswer.enabled = false;
	}
	public bool IsCorrect {
		get {
			return this.correctAnswer;
		}
	}
	public bool IsPressed {
		get {
			return this.pressed;
		}
	}
	//----------------------------------------
	//------------------HELPER----------------
	public bool ImageAction(bool correct, bool showMessage = false){
		
		this.thisCollider.enabled = false;
		uiButton.enabled = false;
		// The frame is turned off first and only the correct or pressed branch turns it back on,
		// so a hidden button never keeps a frame.
		textureFrame.enabled = false;
		if(this.correctAnswer) {
			textureFrame.enabled = true;
			// The color comes from the topic of GameManager.Question01, not from this button; e.g.
			// TOPIC_03 reads listColorTopics[2].
			textureFrame.color = listColorTopics[(int)GameManager.Question01.topic].color;
		} else if(this.pressed) {
			textureFrame.enabled = true;
			textureFrame.color = COLOR_INCORRECT;
		} else {
			textureImage.enabled = false;
			uiButton.enabled = false;
			thisCollider.enabled = false;

			if(showMessage){
				labelDescriptionAnswer.enabled = true;
				if(correct){
					labelDescriptionAnswer.text = LocalizationApp.TextApp(KEY_CORRECT_DESCRIPTION);
				}
				else{
					labelDescriptionAnswer.text = LocalizationApp.TextApp(KEY_INCORRECT_DESCRIPTION);
				}
			}
			return false;
		}
		if(showMessage)
			return true;

		return false;
	}
	//NOTIFICATION AUTOMATIC
	public void OnImageButtonAction() {
		this.pressed = true;
		
		if(actionOnClick != null) {
			actionOnClick.Invoke();
		} else {
			Debug.LogWarning("Warning, Action vacio " + this.name);
		}
	}
	
}
