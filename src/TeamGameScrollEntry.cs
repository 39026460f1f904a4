/*
 * Shows one team match row. The owner sets TeamGame, then calls FillGameFinished or
 * FillGameUnfinished. A tap raises onClick only for a finished match. The row reuses
 * SingleGameScrollEntry's result keys and its PlayerName.
 */
using UnityEngine;
using System;

/// <summary>
/// One team match in the list, shown as SingleGameScrollEntry shows an individual one.
/// </summary>
public class TeamGameScrollEntry : MonoBehaviour {

	/// <summary>
	/// The empty default delegate lets OnClick raise the event with no listener attached.
	/// </summary>
	public event Action<TeamGame> onClick = delegate(TeamGame game) {
	};

	public UILabel labelTopic;
	public UILabel labelPlayer01;
	public UILabel labelPlayer02;
	public UILabel labelPlayer03;
	public UILabel labelResult;

	private TeamGame teamGame;

	public TeamGame TeamGame {
		get { return teamGame; }
		set { teamGame = value; }
	}

	/// <summary>
	/// All three seats are read directly, so every userGameState must be set. A row with open seats
	/// uses FillGameUnfinished.
	/// </summary>
	public void FillGameFinished() {
		labelTopic.text = LocalizationApp.TextApp(teamGame.topic.ToString());
		labelPlayer01.text = teamGame.userGameState01.user.Username;
		labelPlayer02.text = teamGame.userGameState02.user.Username;
		labelPlayer03.text = teamGame.userGameState03.user.Username;
		// Win or lose depends only on whether the local player's id is in idOfWinners.
		if(teamGame.idOfWinners.Contains(UserManager.LocalUser.ObjectId)) {
			labelResult.text = LocalizationApp.TextApp(SingleGameScrollEntry.KEY_WIN);
		} else {
			labelResult.text = LocalizationApp.TextApp(SingleGameScrollEntry.KEY_LOSE);
		}
	}

	public void FillGameUnfinished() {
		labelTopic.text = LocalizationApp.TextApp(teamGame.topic.ToString());
		labelPlayer01.text = SingleGameScrollEntry.PlayerName(teamGame.userGameState01);
		labelPlayer02.text = SingleGameScrollEntry.PlayerName(teamGame.userGameState02);
		labelPlayer03.text = SingleGameScrollEntry.PlayerName(teamGame.userGameState03);
		// Clears any result left from an earlier fill of this row.
		labelResult.text = string.Empty;
	}

	public void OnClick() {
		// Taps on unfinished matches are ignored.
		if(teamGame.finishGame) {
			onClick(teamGame);
		}
	}
}
