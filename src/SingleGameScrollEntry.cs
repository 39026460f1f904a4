using UnityEngine;
using System;

/// <summary>
/// One individual match in the list: its topic, its three seats and, once finished, whether the
/// local player won. Only a finished match opens its review.
/// </summary>
public class SingleGameScrollEntry : MonoBehaviour {

	public static readonly string KEY_WAITING = "listsinglegame_waiting";
	public static readonly string KEY_WIN = "listsinglegame_win";
	public static readonly string KEY_LOSE = "listsinglegame_lose";

	public event Action<SingleGame> onClick = delegate(SingleGame game) {
	};

	public UILabel labelTopic;
	public UILabel labelPlayer01;
	public UILabel labelPlayer02;
	public UILabel labelPlayer03;
	public UILabel labelResult;

	private SingleGame singleGame;

	public SingleGame SingleGame {
		get { return singleGame; }
		set { singleGame = value; }
	}

	public void FillGameFinished() {
		labelTopic.text = LocalizationApp.TextApp(singleGame.topic.ToString());
		labelPlayer01.text = singleGame.userGameState01.user.Username;
		labelPlayer02.text = singleGame.userGameState02.user.Username;
		labelPlayer03.text = singleGame.userGameState03.user.Username;
		if(singleGame.idOfWinners.Contains(UserManager.LocalUser.ObjectId)) {
			labelResult.text = LocalizationApp.TextApp(KEY_WIN);
		} else {
			labelResult.text = LocalizationApp.TextApp(KEY_LOSE);
		}
	}

	/// <summary>
	/// Open seats show as waiting for a player.
	/// </summary>
	public void FillGameUnfinished() {
		labelTopic.text = LocalizationApp.TextApp(singleGame.topic.ToString());
		labelPlayer01.text = PlayerName(singleGame.userGameState01);
		labelPlayer02.text = PlayerName(singleGame.userGameState02);
		labelPlayer03.text = PlayerName(singleGame.userGameState03);
		labelResult.text = string.Empty;
	}

	public static string PlayerName(UserGameState userGameState) {
		if(userGameState == null) {
			return LocalizationApp.TextApp(KEY_WAITING);
		}
		return userGameState.user.Username;
	}

	public void OnClick() {
		if(singleGame.finishGame) {
			onClick(singleGame);
		}
	}
}
