/*
 * Drives one answer button of the touch question type. With showCorrectResult set,
 * InitTouchAnswerButton only writes the text and deactivates the object, leaving the callback and
 * components unset. Otherwise it wires the button like the other answer buttons. TouchAnswerAction
 * needs the components cached by that second path; it locks input and shows the correct or wrong
 * sprite, or hides unchosen wrong answers.
 */
using UnityEngine;

public class GameTouchAnswerButton : MonoBehaviour {


	public readonly static string SPRITE_CORRECT_ANSWER = "respuesta_correcta";
	public readonly static string SPRITE_WRONG_ANSWER = "respuesta_incorrecta";

	public UILabel labelAnswer;
	
	private System.Action actionOnClick;
	private bool correctAnswer = false;
	private bool pressed = false;

	private UISprite uiSprite;
	private UIButton uiButton;
	private Collider thisCollider;

	// --------------------------------------
	// ------------AWAKE / START-------------
	public void InitTouchAnswerButton(System.Action action, string answer, bool correct, bool showCorrectResult = false) {

		if(showCorrectResult){
			labelAnswer.text = answer;
			gameObject.SetActive(false);
		}
		else{
			this.actionOnClick = action;
			labelAnswer.text = answer;
			correctAnswer = correct;
			pressed = false;

			uiSprite = this.GetComponent<UISprite>();
			uiButton = this.GetComponent<UIButton>();
			thisCollider = this.GetComponent<Collider>();
		}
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
	public void TouchAnswerAction(bool correct){
		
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
			// The label is hidden along with the sprite, so an unchosen wrong answer disappears
			// entirely.
			labelAnswer.enabled = false;
		}
	}
	//NOTIFICATION AUTOMATIC
	public void OnAnswerButtonAction() {
		
		Debug.Log("OnAnswerButtonAction " + this.name);
		// Set before the callback, so handlers can check IsPressed.
		this.pressed = true;
		
		if(actionOnClick != null) {
			actionOnClick.Invoke();
		} else {
			Debug.LogWarning("Warning, Action vacio " + this.name);
		}
	}
}
