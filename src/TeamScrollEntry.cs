using UnityEngine;
using System;

/// <summary>
/// One team in the team picker: its name and wins.
/// </summary>
public class TeamScrollEntry : MonoBehaviour {

	public event Action<Team> onClick = delegate(Team team) {
	};

	public UILabel labelName;
	public UILabel labelWins;

	private Team team;

	public Team Team {
		get { return team; }
		set {
			team = value;
			labelName.text = team.name;
			labelWins.text = team.gamesWin.ToString();
		}
	}

	public void OnClick() {
		onClick(team);
	}
}
