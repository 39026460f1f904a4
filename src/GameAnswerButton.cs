/*
 * Drives one text answer button in a quiz screen. InitAnswerButton stores the click callback, the
 * answer text and whether this answer is right, and caches the sprite, button and collider, so it
 * must run before AnswerAction. A click sets pressed and runs the callback; AnswerAction then
 * locks the button and shows the outcome.
 */
using UnityEngine;

public class GameAnswerButton : MonoBehaviour {

	public readonly static string KEY_CORRECT_DESCRIPTION = "gameanswercorrect_correct";
	public readonly static string KEY_INCORRECT_DESCRIPTION = "gameanswercorrect_incorrect";

	public readonly static string SPRITE_CORRECT_ANSWER = "respuesta_correcta";
	public readonly static string SPRITE_WRONG_ANSWER = "respuesta_incorrecta";

	public UILabel labelAnswer;
	public UILabel labelDescriptionAnswer;

	private System.Action actionOnClick;
	private bool correctAnswer = false;
	private bool pressed = false;

	private UISprite uiSprite;
	private UIButton uiButton;
	private Collider thisCollider;

	// --------------------------------------
	// ------------AWAKE / START-------------
	public void InitAnswerButton(System.Action action, string answer, bool correct) {

		this.actionOnClick = action;
		labelAnswer.text = answer;
		correctAnswer = correct;
		pressed = false;

		uiSprite = this.GetComponent<UISprite>();
		uiButton = this.GetComponent<UIButton>();
		thisCollider = this.GetComponent<Collider>();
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
	public bool AnswerAction(bool correct, bool showMessage = false){
		
		this.thisCollider.enabled = false;
		uiButton.enabled = false;
		if(this.correctAnswer) {
			uiSprite.spriteName = SPRITE_CORRECT_ANSWER;
		} else if(this.pressed) {
			uiSprite.spriteName = SPRITE_WRONG_ANSWER;
		} else {
			uiSprite.enabled = false;
			uiButton.enabled = false;
			thisCollider.enabled = false;

			labelAnswer.enabled = false;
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
	public void OnAnswerButtonAction() {
		// Set before the callback runs, so the callback already sees IsPressed as true.
		this.pressed = true;
		
		if(actionOnClick != null) {
			actionOnClick.Invoke();
		} else {
			Debug.LogWarning("Warning, Action vacio " + this.name);
		}
	}
}
