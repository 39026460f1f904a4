/*
 * Runs the leaderboard screen for three user leaderboards, by games, correct answers and speed,
 * all shown in one grid. Activate opens the first. Each button sets typeRankingShown, clears the
 * grid, and then either asks Parse for the rows or rebuilds the grid from the cached list. A reply
 * is kept only if its list is still pending and its leaderboard is still the one shown; the
 * handler then finds the local user in the full reply, cuts it to SIZE_RANKING rows and fills the
 * grid. Desactivate drops all cached lists, so a reply arriving after the screen was left is
 * discarded and the next visit fetches again.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System.Collections.Generic;

public class RankingState : StateApp
{
    public GameObject scrollGO;
    public UIGrid scrollGrid;
    public GameObject spinerGO;
    public GameObject entryRankingPrefab;
    public UILabel labelPosition;

    /// <summary>
    /// Rows kept per leaderboard; the position search runs over the whole reply before this cut.
    /// </summary>
    static public int SIZE_RANKING = 20;

    /// <summary>
    /// The local user's position in each leaderboard when it loaded, shown again when a cached
    /// leaderboard is opened.
    /// </summary>
    private int positionRanking01 = 0;
    private int positionRanking02 = 0;
    private int positionRanking03 = 0;
    /// <summary>
    /// The leaderboard last opened; a reply for another one is dropped.
    /// </summary>
    private RankingScrollEntry.TYPE_RANKING typeRankingShown;

    /// <summary>
    /// Null means not requested, an empty list means a request is pending, and a filled list is the
    /// cut reply reused until Desactivate.
    /// </summary>
    List<ParseObject> listRankingPO_01;
    List<RankingScrollEntry> listRankingEntry_01;
    List<ParseObject> listRankingPO_02;
    List<RankingScrollEntry> listRankingEntry_02;
    List<ParseObject> listRankingPO_03;
    List<RankingScrollEntry> listRankingEntry_03;

    public override void InitState()
    {

    }

    public override void Activate()
    {
        GetFirstRanking();
    }

    /// <summary>
    /// Only the caches are dropped here; the grid rows stay until the next Activate's
    /// GetFirstRanking clears them.
    /// </summary>
    public override void Desactivate()
    {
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
    }

    void GetFirstRanking()
    {
        // Set before the request so the reply handler can tell whether this leaderboard is still
        // the one shown; a second board opened meanwhile makes the first reply be dropped.
        typeRankingShown = RankingScrollEntry.TYPE_RANKING.GAME;
        ClearScroll();

        // The empty list marks the request as pending, so opening this board again before the
        // reply sends no second request.
        if (listRankingPO_01 == null)
        {
            spinerGO.SetActive(true);
            listRankingPO_01 = new List<ParseObject>();
            UserStatisticsManager.ReadRankingGame(WaitRankingGame, LoadFail, UserStatistics.ORDER_BY_GAME);
        }
        else
        {
            labelPosition.text = positionRanking01.ToString();
            FillScroll(listRankingPO_01, listRankingEntry_01, RankingScrollEntry.TYPE_RANKING.GAME);
        }
    }

    void GetSecondRanking()
    {
        typeRankingShown = RankingScrollEntry.TYPE_RANKING.CORRECT;
        ClearScroll();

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

    void GetThirdRanking()
    {
        typeRankingShown = RankingScrollEntry.TYPE_RANKING.SPEED;
        ClearScroll();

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

    void WaitRankingGame(IEnumerable<ParseObject> list)
    {
        // A reply that arrives after the screen was left or another leaderboard was opened is
        // dropped; that leaderboard asks again when it is opened.
        if (listRankingPO_01 == null || typeRankingShown != RankingScrollEntry.TYPE_RANKING.GAME)
        {
            listRankingPO_01 = null;
            return;
        }
        listRankingPO_01.AddRange(list);

        bool find = false;

        // The position comes from the whole reply, before the cut, so a user at index 34 sees "35"
        // while only 20 rows are shown.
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
            listRankingPO_01 = listRankingPO_01.GetRange(0, SIZE_RANKING);
        }

        FillScroll(listRankingPO_01, listRankingEntry_01, RankingScrollEntry.TYPE_RANKING.GAME);
    }

    void WaitRankingCorrect(IEnumerable<ParseObject> list)
    {
        // Same flow as WaitRankingGame, for the correct-answers leaderboard.
        if (listRankingPO_02 == null || typeRankingShown != RankingScrollEntry.TYPE_RANKING.CORRECT)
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
        if (listRankingPO_03 == null || typeRankingShown != RankingScrollEntry.TYPE_RANKING.SPEED)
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



    void LoadFail()
    {
        Debug.Log("Error: Lectura Ranking");
    }

    /// <summary>
    /// Every row gets a grid entry in reply order, ghosts included. The position label is left as
    /// the Wait* handler or the stored position set it.
    /// </summary>
    void FillScroll(List<ParseObject> listRankingPO, List<RankingScrollEntry> listRankingEntry, RankingScrollEntry.TYPE_RANKING typeRanking)
    {
        spinerGO.SetActive(false);
        listRankingEntry = new List<RankingScrollEntry>();
        scrollGO.GetComponent<UIScrollView>().UpdatePosition();

        foreach (ParseObject po in listRankingPO)
        {
            Debug.Log("po: " + po.ObjectId);
            UserStatistics userRanking = new UserStatistics(po);
            Debug.Log("userRanking: " + userRanking.user.Username);
            listRankingEntry.Add(CreateEntry(userRanking, typeRanking));
        }

        scrollGrid.Reposition();
        scrollGO.GetComponent<UIScrollView>().ResetPosition();
        scrollGO.GetComponent<UIScrollView>().UpdatePosition();
    }

    void ClearScroll()
    {
        if (scrollGrid.GetChildList().size > 0)
        {
            foreach (Transform child in scrollGrid.transform)
            {
                scrollGrid.RemoveChild(child);
                Destroy(child.gameObject);
            }
        }

        scrollGrid.Reposition();
        scrollGO.GetComponent<UIScrollView>().ResetPosition();
        scrollGO.GetComponent<UIScrollView>().UpdatePosition();
    }

    /// <summary>
    /// Instantiates the prefab under the grid through NGUITools.AddChild and gives it its type and
    /// statistics; no position number is passed to the entry here.
    /// </summary>
    private RankingScrollEntry CreateEntry(UserStatistics userRankingStatistics, RankingScrollEntry.TYPE_RANKING typeRanking)
    {
        GameObject ob = NGUITools.AddChild(scrollGrid.gameObject, entryRankingPrefab);
        RankingScrollEntry resultEntry = ob.GetComponent<RankingScrollEntry>();

        resultEntry.TypeRanking = typeRanking;
        resultEntry.UserStatistic = userRankingStatistics;
        return resultEntry;
    }

    public void OnBackButtonAction()
    {
        rootApp.ChangeState(StateReferenceApp.TYPE_STATE.MAIN_MENU, string.Empty);
    }


    /// <summary>
    /// The buttons load at once, with no delay between ClearScroll and the refill.
    /// </summary>
    public void OnFirstRankingButtonAction()
    {
        GetFirstRanking();
    }

    public void OnSecondRankingButtonAction()
    {
        GetSecondRanking();
    }

    public void OnThirdRankingButtonAction()
    {
        GetThirdRanking();
    }
}
