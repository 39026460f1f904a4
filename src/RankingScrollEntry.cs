using UnityEngine;

/// <summary>
/// One row of a leaderboard: position, name and the figure the leaderboard ranks by. TypeRanking
/// is set before the row's statistics or team.
/// </summary>
public class RankingScrollEntry : MonoBehaviour {

	public enum TYPE_RANKING { GAME, CORRECT, SPEED, WINS };

	public UILabel labelPosition;
	public UILabel labelName;
	public UILabel labelValue;

	private TYPE_RANKING typeRanking;

	public TYPE_RANKING TypeRanking {
		get { return typeRanking; }
		set { typeRanking = value; }
	}

	/// <summary>
	/// Wins, percentage of correct answers, or best answer time in milliseconds.
	/// </summary>
	public UserStatistics UserStatistic {
		set {
			labelName.text = value.user.Username;
			if(typeRanking == TYPE_RANKING.GAME) {
				labelValue.text = value.totalAllGamesWin.ToString();
			} else if(typeRanking == TYPE_RANKING.CORRECT) {
				labelValue.text = value.percentageCorrect.ToString("0") + " %";
			} else if(typeRanking == TYPE_RANKING.SPEED) {
				labelValue.text = value.bestSpeedAnswer + " ms";
			}
		}
	}

	public Team Team {
		set {
			labelName.text = value.name;
			labelValue.text = value.gamesWin.ToString();
		}
	}

	public void ChangePosition(int position) {
		labelPosition.text = position.ToString();
	}
}
