/*
 * Keeps one quiz match in static fields: either a single or a team game, chosen by gameType. It
 * also keeps the three chosen questions and gameState, which records which of the three player
 * slots the local player fills. A match is created or loaded through the Create, Set,
 * SearchOrCreate or ReadList methods, or joined by filling the next empty slot. SetQuestion then
 * records the question ids, the Result methods store each answer's correctness and time, and
 * SaveGame marks the slot finished, updates statistics and persists the game. When the third
 * player finishes, SaveGame scores the three players, picks the winners and credits their wins to
 * user statistics and, in team games, to the team rows read from Parse. Most methods assume the
 * game for the current gameType already exists.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System.Collections.Generic;
using System;


public class GameManager
{

	/// <summary>
	/// Selects which of the two static games every method reads and writes; it has exactly two
	/// values, so code that tests only SINGLE_GAME treats anything else as a team game.
	/// </summary>
	public enum GAME_TYPE
	{
		SINGLE_GAME,
		TEAM_GAME
	}
	/// <summary>
	/// Only the first three values are assigned or tested in this class, and each one names the
	/// player slot (userGameState01, 02 or 03) that the answers and the save apply to.
	/// </summary>
	public enum GAME_STATE
	{
		GAME_STATE_01,
		GAME_STATE_02,
		GAME_STATE_03,
		GAME_STATE_04,
		GAME_STATE_05,
		GAME_STATE_06,
		GAME_STATE_07,
		GAME_STATE_08,
		GAME_STATE_09
	}

	#region Variables de UnityEditor
	#endregion

	#region variables
	/// <summary>
	/// Both games can be non-null at once; gameType alone decides which one is treated as current.
	/// </summary>
	private static SingleGame singleGame;				//Juego single actual
	private static TeamGame teamGame;					//Juego de equipo actual
	
	/// <summary>
	/// Set by SetQuestion according to the question's type, not by the order of the calls.
	/// </summary>
	private static Question question01;				//Primera pregunta seleccionada para este juego
	private static Question question02;				//Segunda pregunta seleccionada para este juego
	private static Question question03;				//Tercera pregunta seleccionada para este juego
	
	private static GAME_TYPE gameType; //Variable estatica de tipo GAME_TYPE(SINGLE_GAME o TEAM_GAME)
	/// <summary>
	/// Read by the Result methods and SaveGame to pick the slot. CreateNew sets it to 01 and AddTo
	/// sets it to 02 or 03; SetSingleGame and SetTeamGame leave it as it was.
	/// </summary>
	private static GAME_STATE gameState; //Variable estatica de tipo GAME_STATE queindica el estado del login de los usuarios en un juego
	
	/// <summary>
	/// Replaced with a new empty list each time SaveGame scores a finished game.
	/// </summary>
	private static List<UserGameState> gameWinners = new List<UserGameState>();
	#endregion

	#region Propiedades
	/// <summary>
	/// Read-only views; singleGame is replaced only through CreateNewGame, SetSingleGame,
	/// SearchOrCreateGame and ReadListSingleGame, and teamGame only through their team
	/// counterparts.
	/// </summary>
	public static SingleGame SingleGame {
		get {
			return singleGame;
		}
	}

	public static TeamGame TeamGame {
		get {
			return teamGame;
		}
	}
	
	public static Question Question01 {
		get {
			return question01;
		}
	}
	public static Question Question02 {
		get {
			return question02;
		}
	}
	public static Question Question03 {
		get {
			return question03;
		}
	}

	#endregion


	#region Variables de GameType
	/// <summary>
	/// Setting this switches which stored game all later calls act on, without creating or
	/// replacing either game.
	/// </summary>
	public static GAME_TYPE GameType{
		set{
			gameType = value;
		}
		get{
			return gameType;
		}

	}
	#endregion

	//Metodo para crear el SingleGame, asigna usuarioGameState1 al juego y modifica el estado del juego a estado 01
	public static void CreateNewGame (User user,Question.TOPIC topic)
	{
		// Starts a new match with the local player in slot 1, so any later answers and the first
		// save are written to userGameState01.
		UserGameState ugs = new UserGameState (user);
		singleGame = new SingleGame (ugs);
		singleGame.topic = topic;
		gameType = GAME_TYPE.SINGLE_GAME;
		gameState = GAME_STATE.GAME_STATE_01;
	}
	
	//Metodo para crear el TeamGame, asigna usuarioGameState1 al juego y modifica el estado del juego a estado 01
	public static void CreateNewTeamGame (User user,Question.TOPIC topic)
	{
		// Team version of CreateNewGame: it replaces teamGame and switches gameType, so any
		// singleGame is kept but no longer used until the type changes back.
		UserGameState ugs = new UserGameState (user);
		teamGame = new TeamGame (ugs);
		teamGame.topic = topic;
		gameType = GAME_TYPE.TEAM_GAME;
		gameState = GAME_STATE.GAME_STATE_01;
	}

	//Seteo un juego de single la la variable estatica singleGame
	public static void SetSingleGame (SingleGame game)
	{
		// Only swaps the reference and the type; gameState keeps its previous value until
		// AddToSingleGame or CreateNewGame sets it.
		singleGame = game;
		gameType = GAME_TYPE.SINGLE_GAME;
	}
	
	//Seteo un juego de Team a la variable estatica teamGame
	public static void SetTeamGame (TeamGame game)
	{
		// Like SetSingleGame, this leaves gameState unchanged, so call AddToTeamGame afterwards to
		// place the local player in a slot.
		teamGame = game;
		gameType = GAME_TYPE.TEAM_GAME;
	}
	
	
	//Agrego al juego single el usuarioGameState segun el estado del juego
	public static void AddToSingleGame (User user)
	{
		// Fills the first empty slot after slot 1 and moves gameState to match it. If slots 2 and
		// 3 are both filled, nothing changes and gameState keeps its old value. Requires
		// singleGame to be set.
		if (singleGame.userGameState02 == null) {
			Debug.Log("Creado para UserGameState2");
			UserGameState ugs = new UserGameState (user);
			singleGame.userGameState02 = ugs;
			gameState = GAME_STATE.GAME_STATE_02;
		} else if (singleGame.userGameState03 == null) {
			Debug.Log("Creado para UserGameState3");
			UserGameState ugs = new UserGameState (user);
			singleGame.userGameState03 = ugs;
			gameState = GAME_STATE.GAME_STATE_03;
		}
	}
	
	//Agrego al juego de equipo el usuarioGameState segun el estado del juego
	public static void AddToTeamGame (User user)
	{
		// Same slot filling as AddToSingleGame but on teamGame. For example, a loaded game with
		// only slot 2 filled gets this user in slot 3 and GAME_STATE_03.
		if (teamGame.userGameState02 == null) {
			Debug.Log("Creado para UserGameState2");
			UserGameState ugs = new UserGameState (user);
			teamGame.userGameState02 = ugs;
			gameState = GAME_STATE.GAME_STATE_02;
		} else if (teamGame.userGameState03 == null) {
			Debug.Log("Creado para UserGameState3");
			UserGameState ugs = new UserGameState (user);
			teamGame.userGameState03 = ugs;
			gameState = GAME_STATE.GAME_STATE_03;
		}
	}
	
	
	//Asigno la pregunta seleccionada para el orden correspondiente segun su tipo, guardando su ID en el juego
	public static void SetQuestion (Question q)
	{
		// Reads q.id before any check, so q must not be null. The question type picks the slot:
		// NORMAL goes to 1, IMAGE to 2 and TOUCH to 3, and any other type is ignored.
		Debug.Log ("Seteo pregunta: " + q.id);
		if (q.type == Question.TYPE.NORMAL) {
			question01 = q;
			// The id is copied into whichever game gameType selects, so that game must already
			// exist.
			if (gameType == GAME_TYPE.SINGLE_GAME) {
				singleGame.idQuestion01 = question01.id;
			} else if (gameType == GAME_TYPE.TEAM_GAME) {
				teamGame.idQuestion01 = question01.id;
			}
		} else if (q.type == Question.TYPE.IMAGE) {
			question02 = q;
			if (gameType == GAME_TYPE.SINGLE_GAME) {
				singleGame.idQuestion02 = question02.id;
			} else if (gameType == GAME_TYPE.TEAM_GAME) {
				teamGame.idQuestion02 = question02.id;
			}
		} else if (q.type == Question.TYPE.TOUCH) {
			question03 = q;
			if (gameType == GAME_TYPE.SINGLE_GAME) {
				singleGame.idQuestion03 = question03.id;
			} else if (gameType == GAME_TYPE.TEAM_GAME) {
				teamGame.idQuestion03 = question03.id;
			}
		}
	}
	
	//Cargo imagenes desde resources
	public static Texture LoadImage (string nameImage)
	{
		// Unity's Resources.Load takes a path relative to a Resources folder without a file
		// extension, and it returns null when no asset of that type exists there.
		string path = AppGameValues.PATH_IMAGES + nameImage;
		return Resources.Load<Texture> (path);
	}
	
	//Seteo el resultado de la primera pregunta en el usuario actual asi como el tiempo que tardo en responder
	public static void ResultFirst (float time,bool result)
	{
		// Writes into the slot named by gameState. The time in seconds becomes whole milliseconds
		// by truncation, so 1.2349 s is stored as 1234. If gameState is outside 01 to 03, nothing
		// is stored.
		if (gameType == GAME_TYPE.SINGLE_GAME) {
			if (gameState == GAME_STATE.GAME_STATE_01) {
				singleGame.userGameState01.question01Correct = result;
				singleGame.userGameState01.question01Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_02) {
				singleGame.userGameState02.question01Correct = result;
				singleGame.userGameState02.question01Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_03) {
				singleGame.userGameState03.question01Correct = result;
				singleGame.userGameState03.question01Time = (int)(time*1000);
			}
		} else if (gameType == GAME_TYPE.TEAM_GAME) {
			if (gameState == GAME_STATE.GAME_STATE_01) {
				teamGame.userGameState01.question01Correct = result;
				teamGame.userGameState01.question01Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_02) {
				teamGame.userGameState02.question01Correct = result;
				teamGame.userGameState02.question01Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_03) {
				teamGame.userGameState03.question01Correct = result;
				teamGame.userGameState03.question01Time = (int)(time*1000);
			}
		}
	}
	
	//Seteo el resultado de la segunda pregunta en el usuario actual asi como el tiempo que tardo en responder
	public static void ResultSecond (float time,bool result)
	{
		// Same slot selection and millisecond conversion as ResultFirst, applied to the second
		// question's fields.
		if (gameType == GAME_TYPE.SINGLE_GAME) {
			if (gameState == GAME_STATE.GAME_STATE_01) {
				singleGame.userGameState01.question02Correct = result;
				singleGame.userGameState01.question02Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_02) {
				singleGame.userGameState02.question02Correct = result;
				singleGame.userGameState02.question02Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_03) {
				singleGame.userGameState03.question02Correct = result;
				singleGame.userGameState03.question02Time = (int)(time*1000);
			}
		} else if (gameType == GAME_TYPE.TEAM_GAME) {
			if (gameState == GAME_STATE.GAME_STATE_01) {
				teamGame.userGameState01.question02Correct = result;
				teamGame.userGameState01.question02Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_02) {
				teamGame.userGameState02.question02Correct = result;
				teamGame.userGameState02.question02Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_03) {
				teamGame.userGameState03.question02Correct = result;
				teamGame.userGameState03.question02Time = (int)(time*1000);
			}
		}
	}
	
	//Seteo el resultado de la tercer pregunta en el usuario actual asi como el tiempo que tardo en responder
	public static void ResultThird (float time,bool result)
	{
		// Same slot selection and millisecond conversion as ResultFirst, applied to the third
		// question's fields.
		if (gameType == GAME_TYPE.SINGLE_GAME) {
			if (gameState == GAME_STATE.GAME_STATE_01) {
				singleGame.userGameState01.question03Correct = result;
				singleGame.userGameState01.question03Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_02) {
				singleGame.userGameState02.question03Correct = result;
				singleGame.userGameState02.question03Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_03) {
				singleGame.userGameState03.question03Correct = result;
				singleGame.userGameState03.question03Time = (int)(time*1000);
			}
		} else if (gameType == GAME_TYPE.TEAM_GAME) {
			if (gameState == GAME_STATE.GAME_STATE_01) {
				teamGame.userGameState01.question03Correct = result;
				teamGame.userGameState01.question03Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_02) {
				teamGame.userGameState02.question03Correct = result;
				teamGame.userGameState02.question03Time = (int)(time*1000);
			} else if (gameState == GAME_STATE.GAME_STATE_03) {
				teamGame.userGameState03.question03Correct = result;
				teamGame.userGameState03.question03Time = (int)(time*1000);
			}
		}
	}
	
	
	
	
	//Guardo el juego en el estado determinado sigun las respuestas que haya recibido el usuario  
	public static void SaveGame (Action successAction, bool playerFinish, Action failAction = null)
	{
		// The caller's actions are added to the game's save events before Save runs at the end of
		// this branch, so they fire for this save. Each call adds them again.
		if (gameType == GAME_TYPE.SINGLE_GAME) {
			if (successAction != null) {
				singleGame.onSaveSuccess += successAction;
			}
			if (failAction != null) {
				singleGame.onSaveFail += failAction;
			}
			
			// In slot 1 the match is new. The slot is marked finished and the statistics update is
			// started; the two handlers remove themselves when it reports back, so each save adds
			// one pair.
			if (gameState == GAME_STATE.GAME_STATE_01) {
				Debug.Log ("Save Game 4.-");
				ViQuizFlurry.NewSingleGame ();
				singleGame.userGameState01.finishUser = true;
				UserStatisticsManager.onUpdateSuccessEvent += OnUpdateSuccessAction;
				UserStatisticsManager.onUpdateFailEvent += OnUpdateFailAction;
				UserStatisticsManager.UpdateStatistics ();
			} else if (gameState == GAME_STATE.GAME_STATE_02) {
				// Slots 2 and 3 follow the same pattern: mark the slot finished, then update
				// statistics before the game itself is saved.
				Debug.Log ("Save Game 5.-");
				singleGame.userGameState02.finishUser = true;
				UserStatisticsManager.onUpdateSuccessEvent += OnUpdateSuccessAction;
				UserStatisticsManager.onUpdateFailEvent += OnUpdateFailAction;
				UserStatisticsManager.UpdateStatistics ();
			} else if (gameState == GAME_STATE.GAME_STATE_03) {
				// The third player ends the match. If playerFinish is false, only the flags are
				// set and the game is saved without scoring or awarding wins.
				Debug.Log ("Save Game 6.-");
				singleGame.userGameState03.finishUser = true;
				singleGame.finishGame = true;
				ViQuizFlurry.FinishedSingleGame ();
				if (!playerFinish) {
					Debug.Log ("slot guardado");
				} else {
					UserStatisticsManager.onUpdateSuccessEvent += OnUpdateSuccessAction;
					UserStatisticsManager.onUpdateFailEvent += OnUpdateFailAction;
					UserStatisticsManager.UpdateStatistics ();
					
					// Scoring needs all three slots filled, because each UserGameState and its
					// user are read without null checks.
					ArrayList list = new ArrayList ();
					gameWinners = new List<UserGameState> ();
					int points1 = 0;
					int points2 = 0;
					int points3 = 0;
					list.Add (singleGame.userGameState01);
					list.Add (singleGame.userGameState02);
					list.Add (singleGame.userGameState03);
					Debug.Log("linea de loadachievements");
					// Achievement data for the two other players is loaded before winners are
					// resolved, using the local user's ObjectId to tell which slots are the
					// others.
					LoadAchievementsOfUsers(singleGame.userGameState01, singleGame.userGameState02, singleGame.userGameState03);
					ArrayList list1 = new ArrayList ();
					ArrayList list2 = new ArrayList ();
					ArrayList list3 = new ArrayList ();
					ArrayList playersList = new ArrayList ();
					// For the first question, each correct answer earns 3 points. A correct player
					// whose time is not beaten by any other correct player qualifies for the speed
					// bonus.
					foreach (UserGameState ugs in list) {
						if (ugs.question01Correct) {
							if (ugs == singleGame.userGameState01) {
								points1 = points1 + 3;
							} else if (ugs == singleGame.userGameState02) {
								points2 = points2 + 3;
							} else if (ugs == singleGame.userGameState03) {
								points3 = points3 + 3;
							}
							// addNew stays true only if no other correct player has a strictly
							// lower time, so players with equal fastest times both qualify.
							bool addNew = true;
							foreach (UserGameState ugsOther in list) {
								if (ugsOther != ugs && ugsOther.question01Correct) {
									if (ugs.question01Time > ugsOther.question01Time) {
										addNew = false;
									}
								}
							}
							if (addNew) {
								
								// list1 collects the fastest correct players. When a second player
								// has the same time as the one already listed, add stays true and
								// both are kept.
								if (list1.Count != 0) {
									bool add = true;
									foreach (UserGameState ugsOther in list1) {
										if (ugs.question01Time > ugsOther.question01Time) {
											add = false;
										}
										if(ugs.question01Time < ugsOther.question01Time){
											list1.Remove(ugsOther);
											return;
										}
									}
									if (add) {
										list1.Add (ugs);
									}
								} else {
									list1.Add (ugs);
								}
							}
						}
					}
					// Each player in list1 gets 1 bonus point. For example, if slot 1 is correct
					// in 2000 ms, slot 2 is correct in 1500 ms and slot 3 is wrong, the points are
					// 3, 4 and 0.
					foreach (UserGameState ugs in list1) {
						
						if (ugs == singleGame.userGameState01) {
							points1 = points1 + 1;
						} else if (ugs == singleGame.userGameState02) {
							points2 = points2 + 1;
						} else if (ugs == singleGame.userGameState03) {
							points3 = points3 + 1;
						}
					}
					// Repeats the first question's scoring for the second question: 3 points per
					// correct answer, and list2 holds the fastest correct players.
					foreach (UserGameState ugs in list) {
						if (ugs.question02Correct) {
							if (ugs == singleGame.userGameState01) {
								points1 = points1 + 3;
							} else if (ugs == singleGame.userGameState02) {
								points2 = points2 + 3;
							} else if (ugs == singleGame.userGameState03) {
								points3 = points3 + 3;
							}
							bool addNew = true;
							foreach (UserGameState ugsOther in list) {
								if (ugsOther != ugs && ugsOther.question02Correct) {
									if (ugs.question02Time > ugsOther.question02Time) {
										addNew = false;
									}
								}
							}
							if (addNew) {
								if (list2.Count != 0) {
									bool add = true;
									foreach (UserGameState ugsOther in list2) {
										if (ugs.question02Time > ugsOther.question02Time) {
											add = false;
										}
										if(ugs.question02Time < ugsOther.question02Time){
											list2.Remove(ugsOther);
											return;
										}
									}
									if (add) {
										list2.Add (ugs);
									}
								} else {
									list2.Add (ugs);
								}
							}
						}
					}
					// Bonus point for the fastest correct answers to the second question.
					foreach (UserGameState ugs in list2) {
						if (ugs == singleGame.userGameState01) {
							points1 = points1 + 1;
						} else if (ugs == singleGame.userGameState02) {
							points2 = points2 + 1;
						} else if (ugs == singleGame.userGameState03) {
							points3 = points3 + 1;
						}
					}
					// Repeats the same scoring for the third question using list3, so the most a
					// player can reach is 12 points (3 times 3 plus 1).
					foreach (UserGameState ugs in list) {
						if (ugs.question03Correct) {
							if (ugs == singleGame.userGameState01) {
								points1 = points1 + 3;
							} else if (ugs == singleGame.userGameState02) {
								points2 = points2 + 3;
							} else if (ugs == singleGame.userGameState03) {
								points3 = points3 + 3;
							}
							bool addNew = true;
							foreach (UserGameState ugsOther in list) {
								if (ugsOther != ugs && ugsOther.question03Correct) {
									if (ugs.question03Time > ugsOther.question03Time) {
										addNew = false;
									}
								}
							}
							if (addNew) {
								if (list3.Count != 0) {
									bool add = true;
									foreach (UserGameState ugsOther in list3) {
										if (ugs.question03Time > ugsOther.question03Time) {
											add = false;
										}
										if(ugs.question03Time < ugsOther.question03Time){
											list3.Remove(ugsOther);
											return;
										}
									}
									if (add) {
										list3.Add (ugs);
									}
								} else {
									list3.Add (ugs);
								}
							}
						}
					}
					// Bonus point for the fastest correct answers to the third question; points1
					// to points3 are final after this loop.
					foreach (UserGameState ugs in list3) {
						if (ugs == singleGame.userGameState01) {
							points1 = points1 + 1;
						} else if (ugs == singleGame.userGameState02) {
							points2 = points2 + 1;
						} else if (ugs == singleGame.userGameState03) {
							points3 = points3 + 1;
						}
					}

					// Each result starts with win set to false, so only the loop below can mark a
					// winner.
					ResultOfPlayer player1 = new ResultOfPlayer (singleGame.userGameState01, false, points1);
					ResultOfPlayer player2 = new ResultOfPlayer (singleGame.userGameState02, false, points2);
					ResultOfPlayer player3 = new ResultOfPlayer (singleGame.userGameState03, false, points3);
					
					playersList.Add (player1);
					playersList.Add (player2);
					playersList.Add (player3);
					// A result is marked as a win when no other result has more points, and a
					// result with fewer points than another is set back to lost. Ties at the top
					// all win: scores 7, 7 and 3 give two winners.
					foreach (ResultOfPlayer result in playersList) {
						bool add = true;
						foreach (ResultOfPlayer result1 in playersList) {
							if (result.getPoint () < result1.getPoint ()) {
								add = false;
							}
							if (result.getPoint () > result1.getPoint ()) {
								result1.setWin (false);
							}
						}
						if (add) {
							result.setWin (true);
						}
					}
					

					// Ghost users can hold a winning score but are not credited. If a ghost alone
					// has the top score, no win is recorded.
					foreach (ResultOfPlayer result2 in playersList) {
						if (result2.getWin() && !result2.getUserGameState().user.IsGhostUser) {
							Debug.Log("Ganador: " + result2.getUserGameState().user.ObjectId);
							ResolveAchievementForUserInSingle(result2.getUserGameState());
							// idOfWinners is filled before Save runs below, so the stored game
							// carries the winners' ObjectIds.
							singleGame.idOfWinners.Add(result2.getUserGameState().user.ObjectId);
						}
					}
				}
			}
			// Runs for every state of this branch, including after partial updates, and triggers
			// the caller's success or fail actions added above.
			singleGame.Save();
		} else if (gameType == GAME_TYPE.TEAM_GAME) {
			// The team branch mirrors the single branch step by step, using teamGame and the Team
			// versions of the analytics calls.
			if (successAction != null) {
				teamGame.onSaveSuccess += successAction;
			}
			if (failAction != null) {
				teamGame.onSaveFail += failAction;
			}
			
			// Each team slot is marked finished and the statistics update is started, in the same
			// order as the single branch.
			if (gameState == GAME_STATE.GAME_STATE_01) {
				ViQuizFlurry.NewTeamGame ();
				teamGame.userGameState01.finishUser = true;
				UserStatisticsManager.onUpdateSuccessEvent += OnUpdateSuccessAction;
				UserStatisticsManager.onUpdateFailEvent += OnUpdateFailAction;
				UserStatisticsManager.UpdateStatistics ();
			} else if (gameState == GAME_STATE.GAME_STATE_02) {
				teamGame.userGameState02.finishUser = true;
				UserStatisticsManager.onUpdateSuccessEvent += OnUpdateSuccessAction;
				UserStatisticsManager.onUpdateFailEvent += OnUpdateFailAction;
				UserStatisticsManager.UpdateStatistics ();
			} else if (gameState == GAME_STATE.GAME_STATE_03) {
				// Sets the same final flags as the single branch. When playerFinish is true, the
				// same scoring follows.
				teamGame.userGameState03.finishUser = true;
				teamGame.finishGame = true;
				ViQuizFlurry.FinishedTeamGame ();
				if (!playerFinish) {
					Debug.Log ("slot guardado");
				} else {
					UserStatisticsManager.onUpdateSuccessEvent += OnUpdateSuccessAction;
					UserStatisticsManager.onUpdateFailEvent += OnUpdateFailAction;
					UserStatisticsManager.UpdateStatistics ();
					
					ArrayList list = new ArrayList ();
					gameWinners = new List<UserGameState> ();
					int points1 = 0;
					int points2 = 0;
					int points3 = 0;
					
					list.Add (teamGame.userGameState01);
					list.Add (teamGame.userGameState02);
					list.Add (teamGame.userGameState03);
					LoadAchievementsOfUsers(teamGame.userGameState01, teamGame.userGameState02, teamGame.userGameState03);
					
					
					ArrayList list1 = new ArrayList ();
					ArrayList list2 = new ArrayList ();
					ArrayList list3 = new ArrayList ();
					ArrayList playersList = new ArrayList ();
					// Same 3-points-per-correct-answer rule and speed-bonus selection as the
					// single game, applied to the team game's slots.
					foreach (UserGameState ugs in list) {
						if (ugs.question01Correct) {
							if (ugs == teamGame.userGameState01) {
								points1 = points1 + 3;
							} else if (ugs == teamGame.userGameState02) {
								points2 = points2 + 3;
							} else if (ugs == teamGame.userGameState03) {
								points3 = points3 + 3;
							}
							bool addNew = true;
							foreach (UserGameState ugsOther in list) {
								if (ugsOther != ugs && ugsOther.question01Correct) {
									if (ugs.question01Time > ugsOther.question01Time) {
										addNew = false;
									}
								}
							}
							if (addNew) {
								
								if (list1.Count != 0) {
									bool add = true;
									foreach (UserGameState ugsOther in list1) {
										if (ugs.question01Time > ugsOther.question01Time) {
											add = false;
										}
										if(ugs.question01Time < ugsOther.question01Time){
											list1.Remove(ugsOther);
											return;
										}
									}
									if (add) {
										list1.Add (ugs);
									}
								} else {
									list1.Add (ugs);
								}
							}
						}
					}
					foreach (UserGameState ugs in list1) {
						if (ugs == teamGame.userGameState01) {
							points1 = points1 + 1;
						} else if (ugs == teamGame.userGameState02) {
							points2 = points2 + 1;
						} else if (ugs == teamGame.userGameState03) {
							points3 = points3 + 1;
						}
					}
					foreach (UserGameState ugs in list) {
						if (ugs.question02Correct) {
							if (ugs == teamGame.userGameState01) {
								points1 = points1 + 3;
							} else if (ugs == teamGame.userGameState02) {
								points2 = points2 + 3;
							} else if (ugs == teamGame.userGameState03) {
								points3 = points3 + 3;
							}
							bool addNew = true;
							foreach (UserGameState ugsOther in list) {
								if (ugsOther != ugs && ugsOther.question02Correct) {
									if (ugs.question02Time > ugsOther.question02Time) {
										addNew = false;
									}
								}
							}
							if (addNew) {
								if (list2.Count != 0) {
									bool add = true;
									foreach (UserGameState ugsOther in list2) {
										if (ugs.question02Time > ugsOther.question02Time) {
											add = false;
										}
										if(ugs.question02Time < ugsOther.question02Time){
											list2.Remove(ugsOther);
											return;
										}
									}
									if (add) {
										list2.Add (ugs);
									}
								} else {
									list2.Add (ugs);
								}
							}
						}
					}
					foreach (UserGameState ugs in list2) {
						if (ugs == teamGame.userGameState01) {
							points1 = points1 + 1;
						} else if (ugs == teamGame.userGameState02) {
							points2 = points2 + 1;
						} else if (ugs == teamGame.userGameState03) {
							points3 = points3 + 1;
						}
					}
					foreach (UserGameState ugs in list) {
						if (ugs.question03Correct) {
							if (ugs == teamGame.userGameState01) {
								points1 = points1 + 3;
							} else if (ugs == teamGame.userGameState02) {
								points2 = points2 + 3;
							} else if (ugs == teamGame.userGameState03) {
								points3 = points3 + 3;
							}
							bool addNew = true;
							foreach (UserGameState ugsOther in list) {
								if (ugsOther != ugs && ugsOther.question03Correct) {
									if (ugs.question03Time > ugsOther.question03Time) {
										addNew = false;
									}
								}
							}
							if (addNew) {
								if (list3.Count != 0) {
									bool add = true;
									foreach (UserGameState ugsOther in list3) {
										if (ugs.question03Time > ugsOther.question03Time) {
											add = false;
										}
										if(ugs.question03Time < ugsOther.question03Time){
											list3.Remove(ugsOther);
											return;
										}
									}
									if (add) {
										list3.Add (ugs);
									}
								} else {
									list3.Add (ugs);
								}
							}
						}
					}
					foreach (UserGameState ugs in list3) {
						if (ugs == teamGame.userGameState01) {
							points1 = points1 + 1;
						} else if (ugs == teamGame.userGameState02) {
							points2 = points2 + 1;
						} else if (ugs == teamGame.userGameState03) {
							points3 = points3 + 1;
						}
					}

			
					ResultOfPlayer player1 = new ResultOfPlayer (teamGame.userGameState01, false, points1);
					ResultOfPlayer player2 = new ResultOfPlayer (teamGame.userGameState02, false, points2);
					ResultOfPlayer player3 = new ResultOfPlayer (teamGame.userGameState03, false, points3);
					
					playersList.Add (player1);
					playersList.Add (player2);
					playersList.Add (player3);
					
					// Same tie-keeping winner selection as the single branch.
					foreach (ResultOfPlayer result in playersList) {
						bool add = true;
						foreach (ResultOfPlayer result1 in playersList) {
							if (result.getPoint () < result1.getPoint ()) {
								add = false;
							}
							if (result.getPoint () > result1.getPoint ()) {
								result1.setWin (false);
							}
						}
						if (add) {
							result.setWin (true);
						}
					}
					// Each non-ghost winner also triggers a read of their team. Two winners from
					// the same team therefore start two separate team increments.
					foreach (ResultOfPlayer result2 in playersList) {
						if (result2.getWin() && !result2.getUserGameState().user.IsGhostUser) {
							Debug.Log("Ganador: " + result2.getUserGameState().objectID);
							ResolveAchievementForUserInTeam(result2.getUserGameState());
							teamGame.idOfWinners.Add(result2.getUserGameState().user.ObjectId);
						}
					}
				}
			}
			// Persists the team game after all flags, scores and winner ids have been set.
			teamGame.Save ();
		}
		
	}

	private static void LoadAchievementsOfUsers(UserGameState ugs1, UserGameState ugs2, UserGameState ugs3) {
		// Reloads the local user's achievements first, then passes the two non-local users on. If
		// no slot matches the local user's ObjectId, only the reload happens.
		UnityEngine.Debug.Log ("Hago carga de los achievements");
		UserAchievementManager.ReloadAchievements ();
		if (ugs1.user.ObjectId == UserManager.LocalUser.ObjectId) {
			Debug.Log("Local = 1");
			UserAchievementManager.LoadAchievementsForGameFinal (ugs2.user, ugs3.user);
		} else if (ugs2.user.ObjectId == UserManager.LocalUser.ObjectId) {
			Debug.Log("Local = 2");
			UserAchievementManager.LoadAchievementsForGameFinal (ugs1.user, ugs3.user);
		} else if (ugs3.user.ObjectId == UserManager.LocalUser.ObjectId) {
			Debug.Log("Local = 3");
			UserAchievementManager.LoadAchievementsForGameFinal (ugs1.user, ugs2.user);
		}
	}

	private static void ResolveAchievementForUserInSingle(UserGameState ugs) {
		// A winner who is not the local user has statistics that are not cached locally, so they
		// are read from the server and credited in WaitLoadStats. The local winner is credited
		// straight from UserStatisticsManager.UserStatistics.
		Debug.Log("Mi idUser es: " + ugs.user.ObjectId + " soy fantasma ?" + ugs.user.IsGhostUser);
		if (ugs.user.ObjectId != UserManager.LocalUser.ObjectId) {
			Debug.Log("Entro, usuario no local: " + ugs.user.ObjectId);
			UserStatisticsManager.LoadUserStatistics(ugs.user, WaitLoadStats);
		} else {
			Debug.Log("Entro, usuario local: " + ugs.user.ObjectId);
			LocalUserWinStats(UserStatisticsManager.UserStatistics);
		}
	}
	
	private static void ResolveAchievementForUserInTeam(UserGameState ugs) {
		// Starts the team read first, so WaitLoadTeams adds a win to every team row whose name
		// matches teamSelected. The user statistics are credited the same way as in the single
		// version.
		Debug.Log("Mi idUser es: " + ugs.user.ObjectId + " y soy del equipo: " + ugs.teamSelected);
		ReadTeams(WaitLoadTeams,FailLoad,ugs.teamSelected);
		if (ugs.user.ObjectId != UserManager.LocalUser.ObjectId && !ugs.user.IsGhostUser) {
			Debug.Log("Entro, usuario no local ni fantasma: " + ugs.user.ObjectId);
			UserStatisticsManager.LoadUserStatistics(ugs.user, WaitLoadStats);
		} else if(!ugs.user.IsGhostUser){
			LocalUserWinStats(UserStatisticsManager.UserStatistics);
		}
	}
	
	/// <summary>
	/// Unsubscribes both handlers, so one statistics update does not trigger them again on a later
	/// save.
	/// </summary>
	private static void OnUpdateSuccessAction() {
		Debug.Log ("estadisticas guardadas");
		UserStatisticsManager.onUpdateSuccessEvent -= OnUpdateSuccessAction;
		UserStatisticsManager.onUpdateFailEvent -= OnUpdateFailAction;
	}
	
	private static void OnUpdateFailAction() {
		// Also removes the success handler, because only one of the two events is expected to fire
		// for each update.
		UserStatisticsManager.onUpdateSuccessEvent -= OnUpdateSuccessAction;
		UserStatisticsManager.onUpdateFailEvent -= OnUpdateFailAction;
		Debug.Log ("Error guardando las estadisticas");
	}
	
	public static void ReadStatistics(Action<IEnumerable<ParseObject>> action, Action actionFail, UserGameState ugs)
	{
		
		// A fresh UserStatistics instance only serves as the query runner: its Read matches the
		// USER column against the player's user and passes the rows to action.
		UserStatistics us = new UserStatistics ();
		if (action != null) {
			us.onReadSuccess += action;
		}
		if (actionFail != null) {
			us.onReadFail += actionFail;
		}
		us.Read (UserStatistics.USER, ugs.user.FillEmptyParseUser ());

	}
	
	
	public static string GetDidYouKnowText ()
	{
		// Any non-single gameType falls back to teamGame, so the matching game must exist. The tip
		// is chosen at random from the current game's topic.
		string didYouKnow = string.Empty;
		if (gameType == GAME_TYPE.SINGLE_GAME) {
			Question.TOPIC topic = singleGame.topic;
			didYouKnow = QuestionManager.GetRandomDidYouKnow (topic);
		} else {
			Question.TOPIC topic = teamGame.topic;
			didYouKnow = QuestionManager.GetRandomDidYouKnow (topic);
		}
		return didYouKnow;
	}

	/// <summary>
	/// Read callback for a remote winner's statistics. Each returned row is credited with one win
	/// for the topic of the current game, and an empty result credits nothing.
	/// </summary>
	private static void WaitLoadStats(IEnumerable<ParseObject> list)
	{
		List<ParseObject> result = new List<ParseObject> ();
		result.AddRange (list);
		for (int i = 0; i < result.Count; i++) {
			UserStatistics us = new UserStatistics(result[i]);
			
			Debug.Log(us.objectID + "<-- OBJECT ID DE LAS STATS DEL GANADOR + id user -> " + us.user.ObjectId);
			
			// gameType is read when the result arrives, not when the read was started, so the win
			// is credited to whichever game type is current at that time.
			if (gameType == GAME_TYPE.TEAM_GAME){
				UserStatisticsManager.UpdateVictoryOfUserGameStatistic(false, us, teamGame.topic);
			}else{
				UserStatisticsManager.UpdateVictoryOfUserGameStatistic(true, us, singleGame.topic);
			}
		}
	}

	private static void LocalUserWinStats (UserStatistics userStatistics)
	{
		// The first argument to UpdateVictoryOfUserGameStatistic is true for single games and
		// false for team games. The topic comes from the current game.
		Debug.Log(userStatistics.objectID + "<---- OBJECTID DE LAS STATS DEL GANADOR ");
		if (gameType == GAME_TYPE.TEAM_GAME) {
			Debug.Log(userStatistics.totalTeamGamesWin + "<---- totalTeamGamesWin DE LAS STATS DEL GANADOR local");
			UserStatisticsManager.UpdateVictoryOfUserGameStatistic(false, userStatistics, teamGame.topic);
		} else {
			Debug.Log(userStatistics.totalSingleGamesWin + "<---- totalSingleGamesWin DE LAS STATS DEL GANADOR local");
			UserStatisticsManager.UpdateVictoryOfUserGameStatistic(true, userStatistics, singleGame.topic);
		}
		
	}
	
	private static void FailLoad ()
	{
		// Used as the fail callback for team reads; it only logs, so a failed team read leaves the
		// team's win count unchanged.
		Debug.Log("Fallo");
	}
	
	public static void ReadTeams(Action<IEnumerable<ParseObject>> action,Action actionFail, string team){
		Debug.Log("entro a readTeams");
		// A new Team instance per call means the handlers added here belong only to this read.
		Team t = new Team ();
		if (action != null)
		{
			t.onReadSuccess += action;
		}
		if (actionFail != null)
		{
			t.onReadFail += actionFail;
		}
		Debug.Log("He asignado las acciones y ahora busco: " + team);
		t.Read(Team.NAME_COLUMN,team);
	}
	
	/// <summary>
	/// Every team row matching the name gets one more win. If the save fails, it is retried once by
	/// saving again.
	/// </summary>
	private static void WaitLoadTeams(IEnumerable<ParseObject> list){
		// Copies the query result into a list so it can be indexed.
		List<ParseObject> result = new List<ParseObject> ();
		result.AddRange (list);
		
		for(int i = 0; i < result.Count;i++)
		{
			Debug.Log(result[i].ObjectId + "TEAM");
			// Each row is wrapped in its own Team, so each lambda captures its own tWinner and
			// saves that row.
			Team tWinner = new Team(result[i]);
			tWinner.gamesWin++;
			tWinner.onSaveFail+=()=>{tWinner.Save();};
			tWinner.Save();
		}
	}

	/// <summary>
	/// Creates a placeholder game with an empty player slot so Read has an instance to run on. The
	/// handlers are cleared when the read ends, so each call adds its own.
	/// </summary>
	public static void SearchOrCreateGame (Action<IEnumerable<ParseObject>> action, string column, Question.TOPIC topic)
	{
		// Reuses the existing singleGame if there is one, so its current handlers and slots stay
		// in place while the query runs.
		if (singleGame == null) {
			singleGame = new SingleGame (new UserGameState ());
		}
		if (action != null) {
			singleGame.onReadSuccess += action;
		}
		// The topic is sent as its integer enum value, so the column must hold topic numbers.
		singleGame.Read (column, (int)topic);
	}
	public static void SearchOrCreateTeamGame (Action<IEnumerable<ParseObject>> action, string column, Question.TOPIC topic)
	{
		// Team counterpart of SearchOrCreateGame: it creates a placeholder only when teamGame is
		// null and queries the given column by the topic's integer value.
		if (teamGame == null) {
			teamGame = new TeamGame (new UserGameState ());
		}
		if (action != null) {
			teamGame.onReadSuccess += action;
		}
		teamGame.Read (column, (int)topic);
	}

	public static void ReadListSingleGame (User user, Action<IEnumerable<ParseObject>> action, string column)
	{
		// Lists the games linked to a user by matching the given column against the user's Parse
		// user. A placeholder game is created only so Read has an instance to run on.
		if (singleGame == null) {
			singleGame = new SingleGame (new UserGameState ());
		}
		if (action != null) {
			singleGame.onReadSuccess += action;
		}
		singleGame.Read (column, user.FillParseUser ());
	}

	public static void ReadListTeamGame (User user, Action<IEnumerable<ParseObject>> action, string column)
	{
		// Same as ReadListSingleGame, but the query runs on teamGame and returns team game rows.
		if (teamGame == null) {
			teamGame = new TeamGame (new UserGameState ());
		}
		if (action != null) {
			teamGame.onReadSuccess += action;
		}
		Debug.Log("llego a teamRead");
		teamGame.Read (column, user.FillParseUser ());
	}

	public static void SingleGamePrint(){

		// singleGame must be set: its objectID is read before any null check. Each slot is then
		// logged or reported as null.
		Debug.Log ("SingleGame: " + singleGame.objectID);

		if (singleGame.userGameState01 != null) {
			Debug.Log("-UserGameState01: " + singleGame.userGameState01.objectID);
		}else{
			Debug.Log("-UserGameState01 null");
		}
		if (singleGame.userGameState02 != null) {
			Debug.Log("-UserGameState02: " + singleGame.userGameState02.objectID);
		}else{
			Debug.Log("-UserGameState02 null");
		}
		if (singleGame.userGameState03 != null) {
			Debug.Log("-UserGameState03: " + singleGame.userGameState03.objectID);
		}else{
			Debug.Log("-UserGameState03 null");
		}
	}

	public static void TeamGamePrint(){
		
		// Requires teamGame to be set, for the same reason as SingleGamePrint.
		Debug.Log ("TeamGame: " + teamGame.objectID);
		
		if (teamGame.userGameState01 != null) {
			Debug.Log("-UserGameState01: " + teamGame.userGameState01.objectID);
		}else{
			Debug.Log("-UserGameState01 null");
		}
		if (teamGame.userGameState02 != null) {
			Debug.Log("-UserGameState02: " + teamGame.userGameState02.objectID);
		}else{
			Debug.Log("-UserGameState02 null");
		}
		if (teamGame.userGameState03 != null) {
			Debug.Log("-UserGameState03: " + teamGame.userGameState03.objectID);
		}else{
			Debug.Log("-UserGameState03 null");
		}
	}



}
