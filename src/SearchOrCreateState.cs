/*
 * Searches for an existing game on the selected topic that the local user can join, then reserves
 * a slot in it by saving. Activate shows the spinner and sends a first request for state 02 games.
 * Its callback, WaitUserGameState, sends the second request for state 03 games, and the second
 * callback passes the combined results to SearchOrCreateResult. If a game qualifies, the user is
 * added and the game saved. A successful save loads that game's questions and moves to the game
 * scene. A failed save restarts the whole two-request round. If no game qualifies, the state
 * changes to the game scene without selecting one here.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;

public class SearchOrCreateState : StateApp {
    /// <summary>
    /// Number of WaitUserGameState callbacks needed before a game is chosen; FirstRequest and
    /// SecondRequest each produce one.
    /// </summary>
    public readonly static int TOTAL_QUERY_SINGLE_GAME = 2;

    public GameObject spinerGO;
    /// <summary>
    /// Counts the callbacks received in the current round; Activate and FailReserveSlot both reset
    /// it to 0 before calling FirstRequest.
    /// </summary>
    private int currentQuerySingleGame;
    /// <summary>
    /// Filled by AddRange in each callback, and replaced with a new list before each round so a
    /// retry never rescans results from an earlier round.
    /// </summary>
    private List<ParseObject> listSingleGamePO;
    /// <summary>
    /// The selected game is kept in a field because SuccessReserveSlot runs later and passes it to
    /// QuestionManager.
    /// </summary>
    private SingleGame singleGameSelected;
    private TeamGame teamGameSelected;

    public override void InitState()
    {}

    public override void Activate ()
    {
        this.spinerGO.SetActive(true);
        this.currentQuerySingleGame = 0;
        this.listSingleGamePO = new List<ParseObject>();
        this.FirstRequest();
    }

    public override void Desactivate()
    {}

	/// <summary>
	/// Shared callback for both requests. The first result (count 1) schedules SecondRequest 0.1 s
	/// later, so the two requests never overlap. The second result (count 2) triggers selection.
	/// With 3 games then 2 games returned, the list holds 5 entries when SearchOrCreateResult runs.
	/// </summary>
	private void WaitUserGameState(IEnumerable<ParseObject> list){
        this.currentQuerySingleGame++;
        this.listSingleGamePO.AddRange(list);
        if(this.currentQuerySingleGame==TOTAL_QUERY_SINGLE_GAME){
            Debug.Log("Fin requests: "+this.listSingleGamePO.Count);
            this.SearchOrCreateResult();
        }else{
            Debug.Log("Request por hacer"+this.currentQuerySingleGame+", llevo almacenados: "+this.listSingleGamePO.Count);
            if(currentQuerySingleGame==1){
                // Invoke looks the method up by its name string, so renaming SecondRequest would
                // stop the second query without a compile error.
                this.Invoke("SecondRequest", 0.1f);
            }
        }

        
	}

    /// <summary>
    /// Only the SINGLE_GAME and TEAM_GAME types send a request; for any other GameType no callback
    /// arrives and the round does not advance.
    /// </summary>
    private void FirstRequest(){
        if(GameManager.GameType== GameManager.GAME_TYPE.SINGLE_GAME){
            GameManager.SearchOrCreateGame(this.WaitUserGameState, SingleGame.USER_GAME_STATE_02, QuestionManager.TopicSelected);
        }else if(GameManager.GameType==GameManager.GAME_TYPE.TEAM_GAME){
            GameManager.SearchOrCreateTeamGame(this.WaitUserGameState, TeamGame.USER_GAME_STATE_02, QuestionManager.TopicSelected);
        }
    }

    private void SecondRequest(){
        if(GameManager.GameType== GameManager.GAME_TYPE.SINGLE_GAME){
            GameManager.SearchOrCreateGame(this.WaitUserGameState, SingleGame.USER_GAME_STATE_03, QuestionManager.TopicSelected);
        }else if(GameManager.GameType==GameManager.GAME_TYPE.TEAM_GAME){
            GameManager.SearchOrCreateTeamGame(this.WaitUserGameState, TeamGame.USER_GAME_STATE_03, QuestionManager.TopicSelected);
        }
    }

    /// <summary>
    /// Takes the first game in arrival order (state 02 results before state 03) that does not
    /// already hold the local user and still has an empty slot. Team games must also be open to the
    /// user's team (no seat of that team).
    /// </summary>
    private void SearchOrCreateResult(){
        if(GameManager.GameType== GameManager.GAME_TYPE.SINGLE_GAME){
            this.singleGameSelected = null;
            foreach (ParseObject gameSinglePO in this.listSingleGamePO) {
                // After the first match, later entries are still iterated but are no longer
                // wrapped or tested, so the earliest qualifying game is kept.
                if(this.singleGameSelected==null){
                    SingleGame singleGame = new SingleGame(gameSinglePO);
                    if(!singleGame.IsUserInGame(UserManager.LocalUser) && singleGame.HasEmptyUserGameState()){
                        this.singleGameSelected = singleGame;
                    }
                }
            }

            if(this.singleGameSelected==null){
                this.rootApp.ChangeState(StateReferenceApp.TYPE_STATE.GAME_ANSWER_CORRECT, AppScenes.SCENE_GAME);
            }else{
                // The order matters: the game is set first so that AddToSingleGame and SaveGame
                // act on it; the callback for the save outcome decides what happens next.
                GameManager.SetSingleGame(this.singleGameSelected);
                GameManager.AddToSingleGame(UserManager.LocalUser);
                GameManager.SaveGame(this.SuccessReserveSlot, false, this.FailReserveSlot);
            }
        }else if(GameManager.GameType==GameManager.GAME_TYPE.TEAM_GAME){

            this.teamGameSelected = null;
            foreach (ParseObject gameTeamPO in this.listSingleGamePO) {
                if(this.teamGameSelected==null){
                    TeamGame teamGame = new TeamGame(gameTeamPO);
                    if(!teamGame.IsUserInGame(UserManager.LocalUser) && teamGame.HasEmptyUserGameState() && teamGame.IsOpenToUserTeam(UserManager.LocalUser)){
                        this.teamGameSelected = teamGame;
                    }
                }
            }

            if(this.teamGameSelected==null){
                this.rootApp.ChangeState(StateReferenceApp.TYPE_STATE.GAME_ANSWER_CORRECT, AppScenes.SCENE_GAME);
            }else{
                GameManager.SetTeamGame(this.teamGameSelected);
                GameManager.AddToTeamGame(UserManager.LocalUser);
                GameManager.SaveGame(this.SuccessReserveSlot, false, this.FailReserveSlot);
            }    
        }
    }

    /// <summary>
    /// Runs only after the reservation save succeeds, so questions are attached to a game that
    /// already holds the user.
    /// </summary>
    private void SuccessReserveSlot(){
        if(GameManager.GameType== GameManager.GAME_TYPE.SINGLE_GAME){
            GameManager.SingleGamePrint();
            QuestionManager.UpdateQuestionsToGame(this.singleGameSelected);
        }else if(GameManager.GameType==GameManager.GAME_TYPE.TEAM_GAME){
            GameManager.TeamGamePrint();
            QuestionManager.UpdateQuestionsToTeamGame(this.teamGameSelected);
        }
        this.rootApp.ChangeState(StateReferenceApp.TYPE_STATE.GAME_ANSWER_CORRECT, AppScenes.SCENE_GAME);
    }

    /// <summary>
    /// A rejected save discards all results and repeats both requests. The search therefore loops
    /// until a save succeeds or no game qualifies.
    /// </summary>
    private void FailReserveSlot(){
        Debug.LogWarning("Conflicto de seleccion en el servidor");

        currentQuerySingleGame = 0;
        this.listSingleGamePO = new List<ParseObject>();
        this.FirstRequest();
    }

    private void NextState(){
        this.rootApp.ChangeState(StateReferenceApp.TYPE_STATE.MAIN_MENU, AppScenes.SCENE_MAIN_MENU);
    }
}
