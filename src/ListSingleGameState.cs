/*
 * Lists the local user's single or team games in an NGUI scroll grid, loaded from Parse in three
 * chained queries, one per user-game-state slot. Activate clears old rows, shows the spinner and
 * starts the first query. Each callback counts replies, appends the results, and schedules the
 * next query 0.1 s later through Invoke; the third reply fills the scroll. CreateEntry closes
 * games older than a week, fills their empty opponent slots with ghost players holding random
 * answers, saves them, and wires each row's click to the review state. OnNewGameButtonAction flips
 * between the single and team lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Parse;

public class ListSingleGameState : StateApp
{
		public GameObject scrollGO;
		public UIGrid scrollGrid;
		public GameObject spinerGO;
		public GameObject entrySingleGamePrefab;
		public GameObject entryTeamGamePrefab;
		public LocaliceLabelBehavior labelButtonType;
		public LocaliceLabelBehavior labelTitle;
		/// <summary>
		/// Number of replies to wait for before filling the scroll; both counters compare against
		/// it, and the callbacks only chain further queries at counts 1 and 2, so changing it needs
		/// matching request methods.
		/// </summary>
		public static readonly int TOTAL_QUERY_SINGLE_GAME = 3;
		/// <summary>
		/// Replies received so far for the current single-game load; reset to 0 before each first
		/// query.
		/// </summary>
		private int currentQuerySingleGame = 0;
		private int currentQueryTeamGame = 0;
		public UILabel labelTest;
		/// <summary>
		/// Raw Parse rows gathered across the three queries; replaced with a new list before each
		/// load so earlier results are dropped.
		/// </summary>
		private List<ParseObject> listSingleGamePO;
		/// <summary>
		/// Rows currently in the grid, kept so they can be destroyed before the list is rebuilt.
		/// </summary>
		private List<SingleGameScrollEntry> listSingleGameScroll;
		private List<ParseObject> listTeamGamePO;
		private List<TeamGameScrollEntry> listTeamGameScroll;
		/// <summary>
		/// Which list the screen shows; OnNewGameButtonAction flips it and picks the game type,
		/// labels and query from it.
		/// </summary>
		private bool showingSingleGame = true;
	
		public override void InitState ()
		{

		}

		public override void Activate ()
		{	
				UserAchievementManager.ReloadAchievements ();
				// Activate always returns to the single-game view, whatever was shown on the last
				// visit.
				showingSingleGame = true;
				labelButtonType.UpdateKey ("listsinglegame_teams");
				labelTitle.UpdateKey ("listsinglegame_title");

				if (listSingleGameScroll == null) {
						listSingleGameScroll = new List<SingleGameScrollEntry> ();
				}	
				else if (listSingleGameScroll.Count > 0) {
						// Destroy the rows left from the last visit so a reload does not duplicate
						// them.
						foreach (SingleGameScrollEntry singleGameScrollEntry in listSingleGameScroll) {
								Destroy (singleGameScrollEntry.gameObject);
						}
						listSingleGameScroll.Clear ();
				}	


				if (listTeamGameScroll == null) {
						listTeamGameScroll = new List<TeamGameScrollEntry> ();
				}	
				else if (listTeamGameScroll.Count > 0) {
						foreach (TeamGameScrollEntry teamGameScrollEntry in listTeamGameScroll) {
								Destroy (teamGameScrollEntry.gameObject);
						}
						listTeamGameScroll.Clear ();
				}	

				// The spinner stays up until the third reply arrives and FillScroll swaps it back.
				spinerGO.SetActive (true);
				scrollGO.SetActive (false);

				currentQuerySingleGame = 0;
				currentQueryTeamGame = 0;
				listSingleGamePO = new List<ParseObject> ();
				listTeamGamePO = new List<ParseObject> ();
				// Only the first slot is requested here; WaitUserGameState chains the second and
				// third.
				GameManager.ReadListSingleGame (UserManager.LocalUser, WaitUserGameState, SingleGame.USER_GAME_STATE_01);
		}
		
		public override void Desactivate ()
		{	
				spinerGO.SetActive (false);
				scrollGO.SetActive (true);
		}
	
		/// <summary>
		/// Callback for each single-game query. Example: the first reply sets the count to 1 and
		/// schedules SecondRequest, the second sets it to 2 and schedules ThirdRequest, and the
		/// third reaches TOTAL_QUERY_SINGLE_GAME and fills the scroll, so the queries run one after
		/// another.
		/// </summary>
		private void WaitUserGameState (IEnumerable<ParseObject> list)
		{
				currentQuerySingleGame ++;
				listSingleGamePO.AddRange (list);

			
				if (currentQuerySingleGame == TOTAL_QUERY_SINGLE_GAME) {
						FillScroll ();
				}	
				else if (currentQuerySingleGame == 1) {
						// Invoke looks the method up by name, so renaming SecondRequest breaks the
						// chain without a compile error.
						Invoke ("SecondRequest", 0.1f);
				}
				else if (currentQuerySingleGame == 2) {
						Invoke ("ThirdRequest", 0.1f);
				}
		}

		/// <summary>
		/// Same counting chain as WaitUserGameState for the team list, ending in FillTeamScroll.
		/// </summary>
		private void WaitUserTeamGameState (IEnumerable<ParseObject> list)
		{
				currentQueryTeamGame ++;
				listTeamGamePO.AddRange (list);


				if (currentQueryTeamGame == TOTAL_QUERY_SINGLE_GAME) {
						FillTeamScroll ();
				}	
				else if (currentQueryTeamGame == 1) {
						Invoke ("SecondRequestTeam", 0.1f);
				}
				else if (currentQueryTeamGame == 2) {
						Invoke ("ThirdRequestTeam", 0.1f);
				}
		}
		
		private void SecondRequest ()
		{
				GameManager.ReadListSingleGame (UserManager.LocalUser, WaitUserGameState, SingleGame.USER_GAME_STATE_02);
		}
		
		private void ThirdRequest ()
		{
				GameManager.ReadListSingleGame (UserManager.LocalUser, WaitUserGameState, SingleGame.USER_GAME_STATE_03);
		}

		private void SecondRequestTeam ()
		{
				GameManager.ReadListTeamGame (UserManager.LocalUser, WaitUserTeamGameState, TeamGame.USER_GAME_STATE_02);
		}
		
		private void ThirdRequestTeam ()
		{
				GameManager.ReadListTeamGame (UserManager.LocalUser, WaitUserTeamGameState, TeamGame.USER_GAME_STATE_03);
		}
		
		private void FillScroll ()
		{
				spinerGO.SetActive (false);
				scrollGO.SetActive (true);

				// Sorts by start date ascending, so the oldest games come first; the team list is
				// not sorted.
				listSingleGamePO = listSingleGamePO.OrderBy (x => x [SingleGame.INIT_DATE]).ToList ();

				foreach (ParseObject singleGamePO in listSingleGamePO) {
						SingleGame singleGame = new SingleGame (singleGamePO);
						CreateEntry (singleGame);
				}

				// Reset the scroll position and let the grid lay out the new children.
				scrollGO.GetComponent<UIScrollView> ().ResetPosition ();
				scrollGrid.Reposition ();
		}

		private void FillTeamScroll ()
		{
				spinerGO.SetActive (false);
				scrollGO.SetActive (true);
				
				foreach (ParseObject teamGamePO in listTeamGamePO) {
						TeamGame teamGame = new TeamGame (teamGamePO);
						CreateEntry (teamGame);
				}
				
				scrollGO.GetComponent<UIScrollView> ().ResetPosition ();
				scrollGrid.Reposition ();
		}

		/// <summary>
		/// Builds one row. An unfinished game past its week is closed: marked finished, made
		/// current in GameManager, given ghost players in any empty second or third slot, and
		/// saved. Example: a game started ten days ago with only the first slot filled gets both
		/// ghosts.
		/// </summary>
		private void CreateEntry (SingleGame singleGame)
		{
				GameObject entryGO = NGUITools.AddChild (scrollGrid.gameObject, entrySingleGamePrefab);
				SingleGameScrollEntry entry = entryGO.GetComponent<SingleGameScrollEntry> ();
				listSingleGameScroll.Add (entry);

				// Today is midnight, so a game started on day 1 at 10:00 gives day 8 at 10:00,
				// which is not earlier than day 8 at 00:00; it only expires from day 9.
				if (singleGame.finishGame == false && (singleGame.initDate.AddDays (7) < System.DateTime.Today)) {

						singleGame.finishGame = true;

						// The writes below go through GameManager.SingleGame, so this game has to
						// be set as current first.
						GameManager.SetSingleGame (singleGame);

						if (singleGame.userGameState02 == null) {
								// After the ghost is added, the second slot is read back through
								// GameManager.SingleGame and given random results and times, then
								// marked as finished.
								GameManager.AddToSingleGame (UserManager.Ghost1);
								GameManager.SingleGame.userGameState02.question01Correct = RandomResultBolean ();
								GameManager.SingleGame.userGameState02.question01Time = RandomTime ();
								GameManager.SingleGame.userGameState02.question02Correct = RandomResultBolean ();
								GameManager.SingleGame.userGameState02.question02Time = RandomTime ();
								GameManager.SingleGame.userGameState02.question03Correct = RandomResultBolean ();
								GameManager.SingleGame.userGameState02.question03Time = RandomTime ();
								GameManager.SingleGame.userGameState02.finishUser = true;
								Debug.Log ("Guardo bot1");
						}

						if (singleGame.userGameState03 == null) {
								GameManager.AddToSingleGame (UserManager.Ghost2);
								GameManager.SingleGame.userGameState03.question01Correct = RandomResultBolean ();
								GameManager.SingleGame.userGameState03.question01Time = RandomTime ();
								GameManager.SingleGame.userGameState03.question02Correct = RandomResultBolean ();
								GameManager.SingleGame.userGameState03.question02Time = RandomTime ();
								GameManager.SingleGame.userGameState03.question03Correct = RandomResultBolean ();
								GameManager.SingleGame.userGameState03.question03Time = RandomTime ();
								GameManager.SingleGame.userGameState03.finishUser = true;	
								Debug.Log ("Guardo bot2");
						}

						Debug.Log ("Hago SaveGame");
						// The save happens without waiting; OnExpiredGameSaved ignores the result, and
						// the row is filled from the local object right away.
						GameManager.SaveGame (OnExpiredGameSaved, true, null);
						
				}

				// This runs for every game, not only expired ones, so a slot with no user gets the
				// matching ghost instead of null.
				if (singleGame.userGameState02 != null && singleGame.userGameState02.user == null) {
						singleGame.userGameState02.user = UserManager.Ghost1;
				}

				if (singleGame.userGameState03 != null && singleGame.userGameState03.user == null) {
						singleGame.userGameState03.user = UserManager.Ghost2;
				}

				entry.onClick += OnClickEntry;
				entry.SingleGame = singleGame;
				// Finished games, including those just closed above, use the finished layout.
				if (singleGame.finishGame) {
						entry.FillGameFinished ();
				}
				else {
						entry.FillGameUnfinished ();
				}
		}

		private void OnExpiredGameSaved ()
		{
				return;
		}

		private bool RandomResultBolean ()
		{
				// Integer Random.Range excludes its maximum, so this yields 0 to 3 and only 3
				// passes, giving true about one time in four.
				if (Random.Range (0, 4) > 2) {
						return true;
				}
				return false;
		}

		private int RandomTime ()
		{
				// Returns 2500 to 14499, since the integer maximum is excluded.
				return Random.Range (2500, 14500);
		}


		/// <summary>
		/// Makes the clicked game current in GameManager before switching to the review state with
		/// an empty scene name.
		/// </summary>
		private void OnClickEntry (SingleGame singleGame)
		{
				GameManager.SetSingleGame (singleGame);
				if (singleGame.userGameState02 != null && singleGame.userGameState02.user != null) {
						Debug.Log (singleGame.userGameState02.user.ObjectId);
				}
				rootApp.ChangeState (StateReferenceApp.TYPE_STATE.SINGLE_GAME_REVIEW, string.Empty);
		}

		/// <summary>
		/// Team version of CreateEntry with the same seven-day expiry and ghost fill; each ghost
		/// also gets its fixed team from AppGhost. Unlike the single version, the entry is added to
		/// listTeamGameScroll after the expiry block.
		/// </summary>
		private void CreateEntry (TeamGame teamGame)
		{
				GameObject entryGO = NGUITools.AddChild (scrollGrid.gameObject, entryTeamGamePrefab);
				TeamGameScrollEntry entry = entryGO.GetComponent<TeamGameScrollEntry> ();
				
				if (teamGame.finishGame == false && (teamGame.initDate.AddDays (7) < System.DateTime.Today)) {
						
						Debug.Log (" - " + teamGame.initDate.AddDays (7) + " < " + System.DateTime.Today);
						teamGame.finishGame = true;
						
						GameManager.SetTeamGame (teamGame);
						
						if (teamGame.userGameState02 == null) {
								GameManager.AddToTeamGame (UserManager.Ghost1);
								GameManager.TeamGame.userGameState02.question01Correct = RandomResultBolean ();
								GameManager.TeamGame.userGameState02.question01Time = RandomTime ();
								GameManager.TeamGame.userGameState02.question02Correct = RandomResultBolean ();
								GameManager.TeamGame.userGameState02.question02Time = RandomTime ();
								GameManager.TeamGame.userGameState02.question03Correct = RandomResultBolean ();
								GameManager.TeamGame.userGameState02.question03Time = RandomTime ();
								GameManager.TeamGame.userGameState02.teamSelected = AppGhost.GHOST1_TEAM;
								GameManager.TeamGame.userGameState02.finishUser = true;
						}
						
						if (teamGame.userGameState03 == null) {
								GameManager.AddToTeamGame (UserManager.Ghost2);
								GameManager.TeamGame.userGameState03.question01Correct = RandomResultBolean ();
								GameManager.TeamGame.userGameState03.question01Time = RandomTime ();
								GameManager.TeamGame.userGameState03.question02Correct = RandomResultBolean ();
								GameManager.TeamGame.userGameState03.question02Time = RandomTime ();
								GameManager.TeamGame.userGameState03.question03Correct = RandomResultBolean ();
								GameManager.TeamGame.userGameState03.question03Time = RandomTime ();
								GameManager.TeamGame.userGameState03.teamSelected = AppGhost.GHOST2_TEAM;
								GameManager.TeamGame.userGameState03.finishUser = true;
						}
						
						GameManager.SaveGame (OnExpiredGameSaved, true, null);
						
				}

				if (teamGame.userGameState02 != null && teamGame.userGameState02.user == null) {
						teamGame.userGameState02.user = UserManager.Ghost1;
				}
				
				if (teamGame.userGameState03 != null && teamGame.userGameState03.user == null) {
						teamGame.userGameState03.user = UserManager.Ghost2;
				}


				listTeamGameScroll.Add (entry);
				entry.onClick += OnClickTeamEntry;
				entry.TeamGame = teamGame;
				if (teamGame.finishGame) {
						entry.FillGameFinished ();
				}
				else {
						entry.FillGameUnfinished ();
				}
		}

		private void OnClickTeamEntry (TeamGame teamGame)
		{
				GameManager.SetTeamGame (teamGame);
				// Team rows open the same review state as single rows, with the team game set as
				// current.
				rootApp.ChangeState (StateReferenceApp.TYPE_STATE.SINGLE_GAME_REVIEW, string.Empty);
		}

		/// <summary>
		/// Swaps the shown list. It destroys the rows of the list being left, flips
		/// showingSingleGame, sets the game type and labels, resets the counter of the new list,
		/// and starts its first query.
		/// </summary>
		public void OnNewGameButtonAction ()
		{
				// The spinner shows until the third reply for the chosen list arrives.
				spinerGO.SetActive (true);
				scrollGO.SetActive (false);
				
				// Both raw lists are reset so the replies to this load start from empty.
				listSingleGamePO = new List<ParseObject> ();
				listTeamGamePO = new List<ParseObject> ();

				if (showingSingleGame) {
						//Ahora es equipos
						GameManager.GameType = GameManager.GAME_TYPE.TEAM_GAME;
						currentQueryTeamGame = 0;
						showingSingleGame = false;
						if (listSingleGameScroll == null) {
								listSingleGameScroll = new List<SingleGameScrollEntry> ();
						}	
						else if (listSingleGameScroll.Count > 0) {
								foreach (SingleGameScrollEntry singleGameScrollEntry in listSingleGameScroll) {
										Destroy (singleGameScrollEntry.gameObject);
								}
								listSingleGameScroll.Clear ();
						}	
						
						labelButtonType.UpdateKey ("listsinglegame_individual");
						labelTitle.UpdateKey ("listsinglegame_titleTeam");
						GameManager.ReadListTeamGame (UserManager.LocalUser, WaitUserTeamGameState, SingleGame.USER_GAME_STATE_01);
				}
				else {
						GameManager.GameType = GameManager.GAME_TYPE.SINGLE_GAME;
						currentQuerySingleGame = 0;
						showingSingleGame = true;
						//Limpiamos la lista de combats equipo
						if (listTeamGameScroll == null) {
								listTeamGameScroll = new List<TeamGameScrollEntry> ();
						}	
						else if (listTeamGameScroll.Count > 0) {
								foreach (TeamGameScrollEntry teamGameScrollEntry in listTeamGameScroll) {
										Destroy (teamGameScrollEntry.gameObject);
								}
								listTeamGameScroll.Clear ();
						}	
						
						labelButtonType.UpdateKey ("listsinglegame_teams");
						labelTitle.UpdateKey ("listsinglegame_title");
						GameManager.ReadListSingleGame (UserManager.LocalUser, WaitUserGameState, SingleGame.USER_GAME_STATE_01);
				}
		}
		
		public void OnBackButtonAction ()
		{
				// Returns to the main menu, passing an empty scene name.
				rootApp.ChangeState (StateReferenceApp.TYPE_STATE.MAIN_MENU, string.Empty);
		}
}
