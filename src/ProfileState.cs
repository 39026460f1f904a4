/*
 * Runs the profile screen. When activated, it resets the ranking area to the first leaderboard,
 * builds the achievements grid once the local user's statistics arrive, and fills one shared
 * ranking grid with whichever of four leaderboards the tab buttons pick. The tab sprite's name
 * also records which leaderboard is open, so each button sets it first, and the Get* methods and
 * reply handlers check it through IsShown to drop work for a tab no longer shown. Each
 * leaderboard's rows are fetched from Parse into their own list and reused until Desactivate
 * clears them or a dropped reply resets that list. A reply is ranked by finding the local user or
 * team in it, cut to SIZE_RANKING rows, and turned into grid rows by FillScroll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;

public class ProfileState : StateApp
{
    public GameObject scrollAchievementsGO;
    public UIGrid scrollAchievementsGrid;
    public GameObject scrollRankingGO;
    public UIGrid scrollRankingGrid;
    public GameObject spinerGO;
    public GameObject entryRankingPrefab;
    public GameObject entryAchievementPrefab;
    public UILabel labelPosition;
    /// <summary>
    /// Its spriteName, "1" to "4", is both the visible tab and the record of which leaderboard is
    /// open, read by IsShown.
    /// </summary>
    public UISprite spriteRankingScroll;
    /// <summary>
    /// One-based position of the local user (lists 01 to 03) or of the local user's team (list 04)
    /// in each leaderboard. It starts at 0, is set by the Wait* handlers and FillScroll, and is
    /// shown again when a cached tab is reopened.
    /// </summary>
    private int positionRanking01 = 0;
    private int positionRanking02 = 0;
    private int positionRanking03 = 0;
    private int positionRanking04 = 0;
    public LocaliceLabelBehavior labelOfRanking;

    /// <summary>
    /// Rows kept per leaderboard; the position search in each Wait* handler runs over the whole
    /// reply before this cut.
    /// </summary>
    static public readonly int SIZE_RANKING = 20;
    static public readonly int TOTAL_ACHIEVEMENTS = 9;

    /// <summary>
    /// Each PO list caches one leaderboard's rows and stays non-null while its request is pending
    /// or after it loaded, so Get*Ranking fetches only once per activation; a reply dropped by its
    /// Wait* handler sets it back to null.
    /// </summary>
    List<ParseObject> listRankingPO_01;
    /// <summary>
    /// The entry lists are cleared and set to null by Desactivate together with the PO lists.
    /// </summary>
    List<RankingScrollEntry> listRankingEntry_01;
    List<ParseObject> listRankingPO_02;
    List<RankingScrollEntry> listRankingEntry_02;
    List<ParseObject> listRankingPO_03;
    List<RankingScrollEntry> listRankingEntry_03;
    List<ParseObject> listRankingPO_04;
    List<RankingScrollEntry> listRankingEntry_04;

    public List<GameObject> listAchievements;
    /// <summary>
    /// Rows placed in the achievements grid by FillScrollAchievements; Activate destroys them
    /// before the next fill.
    /// </summary>
    public List<GameObject> listAchievementsInScroll;

    /// <summary>
    /// Statistics rows of the local user, replaced by a new list on each Activate so rows from an
    /// earlier visit never pile up.
    /// </summary>
    List<ParseObject> statisticsList;

    public override void InitState()
    {
    }

    public override void Activate()
    {
        if (UserAchievementManager.ShowAchievementUnlocked())
        {
            rootApp.ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ACHIEVEMENT);
        }
        // Starting on tab "1" with an empty position label lets the GetFirstRanking call at the
        // end of Activate pass its IsShown check.
        labelPosition.text = string.Empty;
        spriteRankingScroll.spriteName = "1";
        statisticsList = new List<ParseObject>();

        // On the first activation there are no old rows. On later ones the previous achievement
        // rows are destroyed and the grid and scroll view are reset before new ones are added.
        if (listAchievementsInScroll == null)
        {
            listAchievementsInScroll = new List<GameObject>();
        }
        else
        {
            if (listAchievementsInScroll.Count > 0)
            {
                foreach (GameObject go in listAchievementsInScroll)
                {
                    Destroy(go);
                }
                listAchievementsInScroll.Clear();
            }

            scrollAchievementsGrid.Reposition();
            scrollAchievementsGO.GetComponent<UIScrollView>().ResetPosition();
            scrollAchievementsGO.GetComponent<UIScrollView>().UpdatePosition();
        }
        // Achievements are built only in WaitUserStatisticState, after this reply, so the
        // achievements grid stays empty until it arrives.
        UserStatisticsManager.LoadUserStatistics(UserManager.LocalUser, WaitUserStatisticState);
        UserAchievementManager.LoadLocalUserAchievements(UserManager.LocalUser);
        GetFirstRanking();
    }

    public override void Desactivate()
    {
        // The ranking grid rows go now; nulling the caches below makes the next Activate fetch
        // every leaderboard again.
        ClearScroll();

        if (listRankingEntry_01 != null)
        {
            listRankingEntry_01.Clear();
            listRankingEntry_01 = null;
        }
        if (listRankingEntry_02 != null)
        {
            listRankingEntry_02.Clear();
            listRankingEntry_02 = null;
        }
        if (listRankingEntry_03 != null)
        {
            listRankingEntry_03.Clear();
            listRankingEntry_03 = null;
        }
        if (listRankingEntry_04 != null)
        {
            listRankingEntry_04.Clear();
            listRankingEntry_04 = null;
        }

        if (listRankingPO_01 != null)
        {
            listRankingPO_01.Clear();
            listRankingPO_01 = null;
        }
        if (listRankingPO_02 != null)
        {
            listRankingPO_02.Clear();
            listRankingPO_02 = null;
        }
        if (listRankingPO_03 != null)
        {
            listRankingPO_03.Clear();
            listRankingPO_03 = null;
        }
        if (listRankingPO_04 != null)
        {
            listRankingPO_04.Clear();
            listRankingPO_04 = null;
        }
    }

    #region ranking first scroll
    public void OnFirstRankingButtonAction()
    {
        labelPosition.text = string.Empty;
        spriteRankingScroll.spriteName = "1";
        GetFirstRanking();
        labelOfRanking.UpdateKey("profile_wins");
        ClearScroll();
        // Invoke finds the method by its name string, so renaming GetFirstRanking silently stops
        // this delayed load.
        Invoke("GetFirstRanking", 0.1f);
    }

    void GetFirstRanking()
    {
        // A delayed call for a tab no longer open, or after the screen was left, does nothing.
        if (!IsShown("1"))
        {
            return;
        }
        // Null means nothing was requested yet. The empty list put in its place marks the request
        // as pending, so a second call meanwhile takes the else branch instead of sending another
        // request.
        if (listRankingPO_01 == null)
        {
            spinerGO.SetActive(true);
            listRankingPO_01 = new List<ParseObject>();
            UserStatisticsManager.ReadRankingGame(WaitRankingGame, LoadFail, UserStatistics.ORDER_BY_GAME);
        }
        else
        {
            // Cached rows: the stored position is shown and the grid is rebuilt from the already
            // cut list without asking Parse again.
            labelPosition.text = positionRanking01.ToString();
            FillScroll(listRankingPO_01, listRankingEntry_01, RankingScrollEntry.TYPE_RANKING.GAME);
        }
    }
    #endregion

    #region ranking second scroll
    /// <summary>
    /// Each tab button first sets the sprite name that IsShown checks, then empties the grid, then
    /// loads the tab 0.1 s later through Invoke. Unity destroys the cleared rows only at the end of
    /// the frame, so the delay lets them go before new rows are added.
    /// </summary>
    public void OnSecondRankingButtonAction()
    {
        labelPosition.text = string.Empty;
        spriteRankingScroll.spriteName = "2";
        ClearScroll();
        Invoke("GetSecondRanking", 0.1f);
        labelOfRanking.UpdateKey("profile_answersok");
    }
    void GetSecondRanking()
    {
        if (!IsShown("2"))
        {
            return;
        }
        if (listRankingPO_02 == null)
        {
            spinerGO.SetActive(true);
            listRankingPO_02 = new List<ParseObject>();
            UserStatisticsManager.ReadRankingGame(WaitRankingCorrect, LoadFail, UserStatistics.ORDER_BY_CORRECT);
        }
        else
        {
            labelPosition.text = positionRanking02.ToString();
            FillScroll(listRankingPO_02, listRankingEntry_02, RankingScrollEntry.TYPE_RANKING.CORRECT);
        }
    }
    #endregion

    #region ranking thirdth scroll
    public void OnThirdRankingButtonAction()
    {
        labelPosition.text = string.Empty;
        spriteRankingScroll.spriteName = "3";
        ClearScroll();
        Invoke("GetThirdRanking", 0.1f);
        labelOfRanking.UpdateKey("profile_time");
    }
    void GetThirdRanking()
    {
        if (!IsShown("3"))
        {
            return;
        }
        if (listRankingPO_03 == null)
        {
            spinerGO.SetActive(true);
            listRankingPO_03 = new List<ParseObject>();
            UserStatisticsManager.ReadRankingGame(WaitRankingSpeed, LoadFail, UserStatistics.ORDER_BY_SPEED);
        }
        else
        {
            labelPosition.text = positionRanking03.ToString();
            FillScroll(listRankingPO_03, listRankingEntry_03, RankingScrollEntry.TYPE_RANKING.SPEED);
        }
    }
    #endregion

    #region ranking fourth scroll
    public void OnFourthRankingButtonAction()
    {
        labelPosition.text = string.Empty;
        spriteRankingScroll.spriteName = "4";
        ClearScroll();
        Invoke("GetFourthRanking", 0.1f);
        labelOfRanking.UpdateKey("profile_wins");


    }
    void GetFourthRanking()
    {
        if (!IsShown("4"))
        {
            return;
        }
        if (listRankingPO_04 == null)
        {
            spinerGO.SetActive(true);
            listRankingPO_04 = new List<ParseObject>();
            // Team leaderboard: its rows are Team objects, matched later by team name rather than
            // by user id.
            Team.ReadRankingGame(WaitRankingTeam, LoadFail, Team.ORDER_BY_NUMOFGAMES_WIN);
        }
        else
        {
            labelPosition.text = positionRanking04.ToString();
            FillScroll(listRankingPO_04, listRankingEntry_04, RankingScrollEntry.TYPE_RANKING.WINS);
        }
    }
    #endregion


    #region general function
    void WaitRankingGame(IEnumerable<ParseObject> list)
    {
        // A reply that arrives after the screen was left or another tab was opened is dropped; the
        // tab asks again when it is opened.
        if (listRankingPO_01 == null || !IsShown("1"))
        {
            listRankingPO_01 = null;
            return;
        }
        // The rows go into the pending empty list that GetFirstRanking created, so this list now
        // holds the full reply.
        listRankingPO_01.AddRange(list);

        bool find = false;

        // Linear search over the whole reply, before the cut to SIZE_RANKING, so the local user
        // gets a position even outside the shown rows. For example, a match at index 34 shows "35"
        // although only 20 rows appear.
        for (int i = 0; i < listRankingPO_01.Count && !find; i++)
        {
            Debug.Log("...Busqueda de ranking por juegos " + i);

            if (listRankingPO_01[i].Get<ParseUser>(UserStatistics.USER).ObjectId == UserManager.LocalUser.ObjectId)
            {
                labelPosition.text = (i + 1).ToString();
                positionRanking01 = i + 1;
                find = true;
            }
        }

        if (listRankingPO_01.Count > SIZE_RANKING)
        {
            // GetRange returns a new list, so the cache now holds at most SIZE_RANKING rows, and a
            // later reopen of the tab shows the same rows.
            listRankingPO_01 = listRankingPO_01.GetRange(0, SIZE_RANKING);
        }

        // FillScroll may overwrite the label just set, because it numbers rows while skipping
        // ghost users.
        FillScroll(listRankingPO_01, listRankingEntry_01, RankingScrollEntry.TYPE_RANKING.GAME);
    }

    void WaitRankingCorrect(IEnumerable<ParseObject> list)
    {
        // Same flow as WaitRankingGame, for the correct-answers leaderboard and its own list and
        // position.
        if (listRankingPO_02 == null || !IsShown("2"))
        {
            listRankingPO_02 = null;
            return;
        }
        listRankingPO_02.AddRange(list);

        bool find = false;

        for (int i = 0; i < listRankingPO_02.Count && !find; i++)
        {
            Debug.Log("...Busqueda de ranking por respuestas correctas " + i);

            if (listRankingPO_02[i].Get<ParseUser>(UserStatistics.USER).ObjectId == UserManager.LocalUser.ObjectId)
            {
                labelPosition.text = (i + 1).ToString();
                positionRanking02 = i + 1;
                find = true;
            }
        }

        if (listRankingPO_02.Count > SIZE_RANKING)
        {
            listRankingPO_02 = listRankingPO_02.GetRange(0, SIZE_RANKING);
        }

        FillScroll(listRankingPO_02, listRankingEntry_02, RankingScrollEntry.TYPE_RANKING.CORRECT);
    }

    void WaitRankingSpeed(IEnumerable<ParseObject> list)
    {
        // Same flow as WaitRankingGame, for the speed leaderboard.
        if (listRankingPO_03 == null || !IsShown("3"))
        {
            listRankingPO_03 = null;
            return;
        }
        listRankingPO_03.AddRange(list);

        bool find = false;

        for (int i = 0; i < listRankingPO_03.Count && !find; i++)
        {
            Debug.Log("...Busqueda de ranking por velocidad " + i);

            if (listRankingPO_03[i].Get<ParseUser>(UserStatistics.USER).ObjectId == UserManager.LocalUser.ObjectId)
            {
                labelPosition.text = (i + 1).ToString();
                positionRanking03 = i + 1;
                find = true;
            }
        }

        if (listRankingPO_03.Count > SIZE_RANKING)
        {
            listRankingPO_03 = listRankingPO_03.GetRange(0, SIZE_RANKING);
        }

        FillScroll(listRankingPO_03, listRankingEntry_03, RankingScrollEntry.TYPE_RANKING.SPEED);
    }

    void WaitRankingTeam(IEnumerable<ParseObject> list)
    {
        if (listRankingPO_04 == null || !IsShown("4"))
        {
            listRankingPO_04 = null;
            return;
        }
        listRankingPO_04.AddRange(list);

        bool find = false;

        for (int i = 0; i < listRankingPO_04.Count && !find; i++)
        {
            Debug.Log("...Busqueda de ranking por juegos " + i);

            // Teams are matched by their name column against the team the local user selected. If
            // two teams share that name, the first one in the reply gives the position.
            if (listRankingPO_04[i].Get<string>(Team.NAME_COLUMN) == UserManager.LocalUser.teamSelected)
            {
                labelPosition.text = (i + 1).ToString();
                positionRanking04 = i + 1;
                find = true;
            }
        }

        if (listRankingPO_04.Count > SIZE_RANKING)
        {
            listRankingPO_04 = listRankingPO_04.GetRange(0, SIZE_RANKING);
        }

        FillScroll(listRankingPO_04, listRankingEntry_04, RankingScrollEntry.TYPE_RANKING.WINS);
    }

    /// <summary>
    /// Only logs the failure. The leaderboard's list stays empty but non-null, so until Desactivate
    /// clears it, reopening the tab fills the grid from that empty list and sends no new request.
    /// </summary>
    void LoadFail()
    {
        Debug.Log("Error: Lectura Ranking");
    }

    /// <summary>
    /// Whether the profile is on screen with this leaderboard open; the tab sprite's name ("1" to
    /// "4") tells which one is.
    /// </summary>
    bool IsShown(string tab)
    {
        // Both checks matter: the state check stops late replies after the profile was left, and
        // the sprite check stops them after switching tabs.
        return rootApp.currentTypeState == StateReferenceApp.TYPE_STATE.PROFILE && spriteRankingScroll.spriteName == tab;
    }

    /// <summary>
    /// Builds one grid row per cached row, in reply order, and recomputes the local position from
    /// the row numbers it hands out.
    /// </summary>
    void FillScroll(List<ParseObject> listRankingPO, List<RankingScrollEntry> listRankingEntry, RankingScrollEntry.TYPE_RANKING typeRanking)
    {
        spinerGO.SetActive(false);

        // i is the one-based row number. It rises for every row and drops back for a ghost user,
        // so ghosts get no row and use up no number.
        int i = 0;

        listRankingEntry = new List<RankingScrollEntry>();
        scrollRankingGO.GetComponent<UIScrollView>().UpdatePosition();

        foreach (ParseObject po in listRankingPO)
        {
            i++;

            if (typeRanking == RankingScrollEntry.TYPE_RANKING.WINS)
            {
                // In the team leaderboard every row is shown and none is skipped.
                Team team = new Team(po);
                listRankingEntry.Add(CreateEntry(null, team, typeRanking, i));

                if (team.name == UserManager.LocalUser.teamSelected)
                {
                    labelPosition.text = i.ToString();
                    positionRanking04 = i;
                }
            }
            else
            {
                UserStatistics userRanking = new UserStatistics(po);

                // Example: rows A, a ghost, then the local user give A number 1 and the local user
                // number 2. The search in WaitRankingGame had shown 3 (index 2 plus one), and this
                // label replaces it.
                if (userRanking.user.isGhost)
                {
                    i--;
                }
                else
                {
                    listRankingEntry.Add(CreateEntry(userRanking, null, typeRanking, i));
                }

                if (userRanking.user.ObjectId == UserManager.LocalUser.ObjectId)
                {
                    labelPosition.text = i.ToString();

                    if (typeRanking == RankingScrollEntry.TYPE_RANKING.GAME)
                    {
                        positionRanking01 = i;
                    }
                    else if (typeRanking == RankingScrollEntry.TYPE_RANKING.CORRECT)
                    {
                        positionRanking02 = i;
                    }
                    else if (typeRanking == RankingScrollEntry.TYPE_RANKING.SPEED)
                    {
                        positionRanking03 = i;
                    }
                }
            }
        }

        // Grid layout and scroll offset are refreshed only after all rows are added, so the list
        // starts from its beginning.
        scrollRankingGrid.Reposition();
        scrollRankingGO.GetComponent<UIScrollView>().ResetPosition();
        scrollRankingGO.GetComponent<UIScrollView>().UpdatePosition();
    }

    void ClearScroll()
    {
        // Destroy in Unity takes effect at the end of the frame, so the destroyed rows still exist
        // as objects right after this loop.
        if (scrollRankingGrid.GetChildList().size > 0)
        {
            foreach (Transform child in scrollRankingGrid.transform)
            {
                scrollRankingGrid.RemoveChild(child);
                Destroy(child.gameObject);
            }
        }

        scrollRankingGrid.Reposition();
        scrollRankingGO.GetComponent<UIScrollView>().ResetPosition();
        scrollRankingGO.GetComponent<UIScrollView>().UpdatePosition();
    }

    /// <summary>
    /// NGUITools.AddChild instantiates the prefab under the grid, so each entry becomes a grid
    /// child that ClearScroll later removes. The entry gets the user statistics if given, otherwise
    /// the team.
    /// </summary>
    private RankingScrollEntry CreateEntry(UserStatistics userRankingStatistics, Team teamStatistics, RankingScrollEntry.TYPE_RANKING typeRanking, int position)
    {
        GameObject ob = NGUITools.AddChild(scrollRankingGrid.gameObject, entryRankingPrefab);
        RankingScrollEntry resultEntry = ob.GetComponent<RankingScrollEntry>();

        resultEntry.ChangePosition(position);
        resultEntry.TypeRanking = typeRanking;

        if (userRankingStatistics != null)
        {
            resultEntry.UserStatistic = userRankingStatistics;
        }
        else if (teamStatistics != null)
        {
            resultEntry.Team = teamStatistics;
        }

        return resultEntry;
    }
    #endregion

    #region achievements
    /// <summary>
    /// Makes one temporary copy of the achievement prefab for each of the nine type and level
    /// pairs, and lets its ScrollAchievementEntry decide whether that pair is unlocked.
    /// </summary>
    void FillScrollAchievements()
    {
        List<GameObject> unlockAchievements = new List<GameObject>();
        List<GameObject> lockAchievements = new List<GameObject>();

        GameObject ob = (GameObject)(Instantiate(entryAchievementPrefab));
        if (ob.GetComponent<ScrollAchievementEntry>().IsUnlock(UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME, UserAchievement.ACHIEVEMENT_LEVEL.BRONZE))
        {
            unlockAchievements.Add(ob);
        }
        else
        {
            lockAchievements.Add(ob);
        }

        ob = (GameObject)(Instantiate(entryAchievementPrefab));
        if (ob.GetComponent<ScrollAchievementEntry>().IsUnlock(UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME, UserAchievement.ACHIEVEMENT_LEVEL.SILVER))
        {
            unlockAchievements.Add(ob);
        }
        else
        {
            lockAchievements.Add(ob);
        }

        ob = (GameObject)(Instantiate(entryAchievementPrefab));
        if (ob.GetComponent<ScrollAchievementEntry>().IsUnlock(UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME, UserAchievement.ACHIEVEMENT_LEVEL.GOLD))
        {
            unlockAchievements.Add(ob);
        }
        else
        {
            lockAchievements.Add(ob);
        }

        ob = (GameObject)(Instantiate(entryAchievementPrefab));
        if (ob.GetComponent<ScrollAchievementEntry>().IsUnlock(UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME, UserAchievement.ACHIEVEMENT_LEVEL.BRONZE))
        {
            unlockAchievements.Add(ob);
        }
        else
        {
            lockAchievements.Add(ob);
        }

        ob = (GameObject)(Instantiate(entryAchievementPrefab));
        if (ob.GetComponent<ScrollAchievementEntry>().IsUnlock(UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME, UserAchievement.ACHIEVEMENT_LEVEL.SILVER))
        {
            unlockAchievements.Add(ob);
        }
        else
        {
            lockAchievements.Add(ob);
        }

        ob = (GameObject)(Instantiate(entryAchievementPrefab));
        if (ob.GetComponent<ScrollAchievementEntry>().IsUnlock(UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME, UserAchievement.ACHIEVEMENT_LEVEL.GOLD))
        {
            unlockAchievements.Add(ob);
        }
        else
        {
            lockAchievements.Add(ob);
        }

        ob = (GameObject)(Instantiate(entryAchievementPrefab));
        if (ob.GetComponent<ScrollAchievementEntry>().IsUnlock(UserAchievement.ACHIEVEMENT_TYPE.TOPIC, UserAchievement.ACHIEVEMENT_LEVEL.BRONZE))
        {
            unlockAchievements.Add(ob);
        }
        else
        {
            lockAchievements.Add(ob);
        }

        ob = (GameObject)(Instantiate(entryAchievementPrefab));
        if (ob.GetComponent<ScrollAchievementEntry>().IsUnlock(UserAchievement.ACHIEVEMENT_TYPE.TOPIC, UserAchievement.ACHIEVEMENT_LEVEL.SILVER))
        {
            unlockAchievements.Add(ob);
        }
        else
        {
            lockAchievements.Add(ob);
        }

        ob = (GameObject)(Instantiate(entryAchievementPrefab));
        if (ob.GetComponent<ScrollAchievementEntry>().IsUnlock(UserAchievement.ACHIEVEMENT_TYPE.TOPIC, UserAchievement.ACHIEVEMENT_LEVEL.GOLD))
        {
            unlockAchievements.Add(ob);
        }
        else
        {
            lockAchievements.Add(ob);
        }

        /**
         * Show achievemen entry in scroll **/
        List<GameObject> totalAchievements = new List<GameObject>(unlockAchievements);
        // Unlocked entries come first. Each group keeps the order single game, team game, topic,
        // with bronze, silver, gold inside each. For example, with only topic bronze unlocked, it
        // leads and the other eight follow.
        totalAchievements.AddRange(lockAchievements);

        // AddChild clones each temporary under the grid, which is why the temporaries are
        // destroyed below. The fixed indices rely on exactly nine entries being made above.
        listAchievementsInScroll.Add(NGUITools.AddChild(scrollAchievementsGrid.gameObject, totalAchievements[0]));
        listAchievementsInScroll.Add(NGUITools.AddChild(scrollAchievementsGrid.gameObject, totalAchievements[1]));
        listAchievementsInScroll.Add(NGUITools.AddChild(scrollAchievementsGrid.gameObject, totalAchievements[2]));
        listAchievementsInScroll.Add(NGUITools.AddChild(scrollAchievementsGrid.gameObject, totalAchievements[3]));
        listAchievementsInScroll.Add(NGUITools.AddChild(scrollAchievementsGrid.gameObject, totalAchievements[4]));
        listAchievementsInScroll.Add(NGUITools.AddChild(scrollAchievementsGrid.gameObject, totalAchievements[5]));
        listAchievementsInScroll.Add(NGUITools.AddChild(scrollAchievementsGrid.gameObject, totalAchievements[6]));
        listAchievementsInScroll.Add(NGUITools.AddChild(scrollAchievementsGrid.gameObject, totalAchievements[7]));
        listAchievementsInScroll.Add(NGUITools.AddChild(scrollAchievementsGrid.gameObject, totalAchievements[8]));

        foreach (GameObject go in totalAchievements)
        {
            Destroy(go);
        }

        scrollAchievementsGrid.Reposition();
        scrollAchievementsGO.GetComponent<UIScrollView>().ResetPosition();
        scrollAchievementsGO.GetComponent<UIScrollView>().UpdatePosition();
    }
    #endregion


    /// <summary>
    /// Does nothing unless the profile is current. Every returned row replaces
    /// UserStatisticsManager.UserStatistics in turn, so the last row is the one kept, and only then
    /// is the achievements grid built.
    /// </summary>
    void WaitUserStatisticState(IEnumerable<ParseObject> list)
    {
        if (rootApp.currentTypeState == StateReferenceApp.TYPE_STATE.PROFILE)
        {
            statisticsList.AddRange(list);

            foreach (ParseObject stats in statisticsList)
            {
                UserStatisticsManager.UserStatistics = new UserStatistics(stats);
            }

            FillScrollAchievements();
        }
    }

    public void OnAboutButtonAction()
    {
        rootApp.ChangeState(StateReferenceApp.TYPE_STATE.CREDIT, string.Empty);
    }

    public void OnMyAccountButtonAction()
    {
		ViQuizFlurry.MyAccountPushed();
        rootApp.ChangeState(StateReferenceApp.TYPE_STATE.MY_ACCOUNT, string.Empty);
    }

    public void OnBackButtonAction()
    {
        rootApp.ChangeState(StateReferenceApp.TYPE_STATE.MAIN_MENU, string.Empty);
    }

}
