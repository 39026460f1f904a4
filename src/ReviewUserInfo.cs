/*
 * Fills one player's row of a game review: nick, the time for each of three questions, and a
 * victory or defeat sprite per question, plus an overall result sprite. Show and Hide toggle the
 * row by activating its GameObject.
 */
using UnityEngine;

public class ReviewUserInfo : MonoBehaviour {
	public UILabel nick;
	public UILabel time01;
	public UILabel time02;
	public UILabel time03;
	public UISprite spriteQuestion01;
	public UISprite spriteQuestion02;
	public UISprite spriteQuestion03;
	public UISprite avatar;
	public UISprite achievementSolo;
	public UISprite achievementTeam;
	public UISprite achievementTopic;
	public Color colorDefeat;
	public Color colorVictory;
	public UISprite victory;

	public static readonly string SPRITE_VICTORY = "victoria";
	public static readonly string SPRITE_DEFEAT = "icono_derrota";

	public void SetUserGameState(UserGameState userGameState) {
		nick.text = userGameState.user.Username;
		// Times are divided by 1000 and printed with two integer and two decimal digits, so 5000
		// shows "05.00 s" and 12500 shows "12.50 s".
		time01.text = string.Empty + (userGameState.question01Time / 1000.0f).ToString("00.00") + " s";
		time02.text = string.Empty + (userGameState.question02Time /1000.0f).ToString("00.00")+ " s";
		time03.text = string.Empty + (userGameState.question03Time /1000.0f).ToString("00.00")+ " s";

		if(userGameState.question01Correct)
			spriteQuestion01.spriteName = SPRITE_VICTORY;
		else
			spriteQuestion01.spriteName = SPRITE_DEFEAT;

		if(userGameState.question02Correct)
			spriteQuestion02.spriteName = SPRITE_VICTORY;
		else
			spriteQuestion02.spriteName = SPRITE_DEFEAT;

		if(userGameState.question03Correct)
			spriteQuestion03.spriteName = SPRITE_VICTORY;
		else
			spriteQuestion03.spriteName = SPRITE_DEFEAT;
	}

	/// <summary>
	/// Uses the same sprite names as the per-question icons, so a win shows the same image as a
	/// correct answer.
	/// </summary>
	public void IsVictory(bool win) {
		if(win)
			victory.spriteName = SPRITE_VICTORY;
		else
			victory.spriteName = SPRITE_DEFEAT;
	}

	public void Show() {
		this.gameObject.SetActive(true);
	}
	
	public void Hide() {
		this.gameObject.SetActive(false);	
	}
}
