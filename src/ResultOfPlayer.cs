/*
 * Holds one player's outcome in a game: the UserGameState it belongs to, whether they won, and
 * their points; only the win flag can change later.
 */
using UnityEngine;

public class ResultOfPlayer {
    private bool win;
    private int point;
    private UserGameState userGameState;

    public ResultOfPlayer(UserGameState userGame, bool winner, int points) {
        win = winner;
        point = points;
        userGameState = userGame; 
    }

    public bool getWin() {
        return win;
    }

    public void setWin(bool winner) {
        win = winner;
    }

    public int getPoint() {
        return point;
    }

    public UserGameState getUserGameState() {
        return userGameState;
    }
}
