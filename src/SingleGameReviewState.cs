/*
 * Builds the end-of-game review for three player slots, taken from the current SingleGame, or from
 * the TeamGame for any other GameType. Each ReviewUserInfo panel is shown or hidden by whether its
 * slot has a state, then CheckTimes sets avatars and starts one statistics read per player. It
 * then scores every answer locally and flags the top-scoring panels as victories. The read
 * callbacks set each panel's achievement badges and count panels in statsLoad; after three, the
 * loading overlay hides and an unlocked-achievement popup may open. The back button resets every
 * badge to locked and returns to the single game list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;


public class SingleGameReviewState : StateApp
{

    /// <summary>
    /// Assigned from the current game on each Activate; a null slot means that panel is hidden.
    /// </summary>
    public UserGameState gameStatePlayer1;
    public UserGameState gameStatePlayer2;
    public UserGameState gameStatePlayer3;

    public ReviewUserInfo stats1;
    public ReviewUserInfo stats2;
    public ReviewUserInfo stats3;

    public GameObject backgroundLoadingGO;

    /// <summary>
    /// Points accumulated in CheckTimes. Activate resets them to 0 because the scoring only ever
    /// adds.
    /// </summary>
    private int contPlayer1, contPlayer2, contPlayer3;

    /// <summary>
    /// Counts the statistics rows that have set a panel's badges; reaching 3 hides the overlay.
    /// </summary>
    private int statsLoad=0;


    public override void InitState()
    {
    }

    public override void Activate ()
    {
        // The overlay stays up until three statistics reads have set their badges, or one fails.
        this.backgroundLoadingGO.SetActive (true);

        // Any GameType other than SINGLE_GAME reads its slots from GameManager.TeamGame.
        if(GameManager.GameType== GameManager.GAME_TYPE.SINGLE_GAME){
            SingleGame singleGame = GameManager.SingleGame;
            this.gameStatePlayer1 = singleGame.userGameState01;
            this.gameStatePlayer2 = singleGame.userGameState02;
            this.gameStatePlayer3 = singleGame.userGameState03;
        } else{
            TeamGame teamGame = GameManager.TeamGame;
            this.gameStatePlayer1 = teamGame.userGameState01;
            this.gameStatePlayer2 = teamGame.userGameState02;
            this.gameStatePlayer3 = teamGame.userGameState03;
        }
        contPlayer1 = 0;
        contPlayer2 = 0;
        contPlayer3 = 0;
        statsLoad=0;
        this.LoadResults();
    }

    public override void Desactivate()
    {}

    /// <summary>
    /// Each panel gets its state and is shown only when its slot is non-null; scoring then runs on
    /// all three.
    /// </summary>
    private void LoadResults(){

        if(this.gameStatePlayer1!=null){
            this.stats1.SetUserGameState(this.gameStatePlayer1);
            this.stats1.Show();
            
        }else{
            this.stats1.Hide();
        }

        if(this.gameStatePlayer2!=null){
            this.stats2.SetUserGameState(this.gameStatePlayer2);
            this.stats2.Show();
            
        }else{
            this.stats2.Hide();
        }

        if(this.gameStatePlayer3!=null){
            this.stats3.SetUserGameState(this.gameStatePlayer3);
            this.stats3.Show();
            
        }else{
            this.stats3.Hide();
        }
        this.CheckTimes(gameStatePlayer1, gameStatePlayer2, gameStatePlayer3);
    }



    /// <summary>
    /// The score is 3 points per correct answer plus 1 point per question for the fastest correct
    /// answer, with tied fastest answers all getting the point. Example: on question 1, player 1 is
    /// correct in 4 s, player 2 is correct in 6 s and player 3 is wrong, so the totals are 4, 3 and
    /// 0.
    /// </summary>
    private void CheckTimes(UserGameState player1, UserGameState player2, UserGameState player3){

        Debug.Log (player1.user.avatarSelected + " player 1");
        // avatarSelected must contain a '.': the part before it names an atlas under
        // PATH_AVATAR_ATLAS and the part after it names the sprite. For example, "a.b" loads atlas
        // ".../a" with sprite "b". Without a dot, index [1] throws IndexOutOfRangeException.
        string[] splitArray01 = player1.user.avatarSelected.Split(new char[] { '.' });
        stats1.avatar.atlas = Resources.Load<UIAtlas> (AppAtlasVaues.PATH_AVATAR_ATLAS+"/"+splitArray01[0]);
        stats1.avatar.spriteName = splitArray01 [1];

        Debug.Log (player2.user.avatarSelected + " player 2");
        string[] splitArray02 = player2.user.avatarSelected.Split(new char[] { '.' });
        stats2.avatar.atlas = Resources.Load<UIAtlas> (AppAtlasVaues.PATH_AVATAR_ATLAS+"/"+splitArray02[0]);
        stats2.avatar.spriteName = splitArray02 [1];


        Debug.Log (player3.user.avatarSelected + " player 3");
        string[] splitArray03 = player3.user.avatarSelected.Split(new char[] { '.' });
        stats3.avatar.atlas = Resources.Load<UIAtlas> (AppAtlasVaues.PATH_AVATAR_ATLAS+"/"+splitArray03[0]);
        stats3.avatar.spriteName = splitArray03 [1];

        // The three reads start before scoring and complete later through WaitLoadStats or
        // FailToLoad, so badges can appear after the victory flags are set.
        ReadStatistics(this.WaitLoadStats, this.FailToLoad, player1);
        ReadStatistics(this.WaitLoadStats, this.FailToLoad, player2);
        ReadStatistics(this.WaitLoadStats, this.FailToLoad, player3);


        // These track the lowest fastest-correct time seen across all three questions, which state
        // had it and the question number (1 to 3). The starting value of 99999 lets any real time
        // replace it.
        float timeRefernce = 99999;
        UserGameState UGSWinner = new UserGameState();
        int position = 0;
        // Only non-null states are added, so the scoring loops never visit an empty slot.
        ArrayList players = new ArrayList ();
        if(player1!=null){
            players.Add(player1);
        }
        if(player2!=null){
            players.Add(player2);
        }
        if(player3!=null){
            players.Add(player3);
        }
        // For each question, this list holds the state or states with the lowest time among
        // correct answers.
        ArrayList fastestQ1Correct = new ArrayList();
        ArrayList fastestQ2Correct = new ArrayList();
        ArrayList fastestQ3Correct = new ArrayList();

        foreach (UserGameState ugs in players){
            if (ugs.question01Correct)
            {
                //bonus 3 por ser correcta
                if(ugs == player1){
                    contPlayer1 += 3;
                }
                else if (ugs==player2){
                    contPlayer2 += 3;
                }
                else if (ugs==player3){
                    contPlayer3 += 3;
                }

                //En Caso de que solo este una en el array de respuesta correctas
                bool answerRapidez = true;
                // A state stops being fastest only if another correct answer has a strictly
                // smaller time. With correct times of 4, 4 and 6, the first two both stay fastest.
                foreach (UserGameState ugsOther in players){
                    if((ugsOther!=ugs)&&(ugsOther.question01Correct) && (ugs.question01Time > ugsOther.question01Time)){
                        answerRapidez =false;
                    }
                }
                if(answerRapidez){
                    if(fastestQ1Correct.Count != 0){
                        bool flag = true;
                        // Everyone already in the list passed the same fastest check, so their
                        // times equal ugs's and ugs is appended as a tie.
                        foreach (UserGameState ugsOther in fastestQ1Correct)
                        {
                            if(ugs.question01Time > ugsOther.question01Time){
                                flag = false;
                            }
                            if(ugs.question01Time < ugsOther.question01Time){
                                fastestQ1Correct.Remove(ugsOther);
                                return;
                            }
                        }
                        if (flag){
                            fastestQ1Correct.Add(ugs);
                            if(timeRefernce>ugs.question01Time){
                                timeRefernce = ugs.question01Time;
                                UGSWinner = ugs;
                                position =1;
                            }
                        }
                    }else{
                        // The first fastest entry for question 1 sets the reference time outright;
                        // this is the first question processed.
                        fastestQ1Correct.Add(ugs);
                        timeRefernce = ugs.question01Time;
                        UGSWinner = ugs;
                        position = 1;
                    }    
                }
            }
        }
        // Each state in the fastest list gets 1 point, so a two-way tie gives both players the
        // bonus.
        foreach (UserGameState ugs in fastestQ1Correct){
                if (ugs==player1){
                    contPlayer1 +=  1;
                }
                else if (ugs==player2){
                    contPlayer2 +=  1;
                }
                else if (ugs==player3){
                    contPlayer3 +=  1;
                }
            }
        

        // This is the same scoring for question 2. Here the reference time changes only on a
        // strictly smaller time, so an equal time keeps the earlier question's winner.
        foreach (UserGameState ugs in players){
            if (ugs.question02Correct)
            {
                //bonus 3 por ser correcta
                if(ugs == player1){
                    contPlayer1 += 3;
                }
                else if (ugs==player2){
                    contPlayer2 += 3;
                }
                else if (ugs==player3){
                    contPlayer3 += 3;
                }

                //En Caso de que solo este una en el array de respuesta correctas
                bool answerRapidez = true;
                foreach (UserGameState ugsOther in players){
                    if((ugsOther!=ugs) && (ugsOther.question02Correct) && (ugs.question02Time > ugsOther.question02Time)){
                        answerRapidez =false;
                    }
                }
                if(answerRapidez){
                    if(fastestQ2Correct.Count != 0){
                        bool flag = true;
                        foreach (UserGameState ugsOther in fastestQ2Correct)
                        {
                            if(ugs.question02Time > ugsOther.question02Time){
                                flag = false;
                            }
                            if(ugs.question02Time < ugsOther.question02Time){
                                fastestQ2Correct.Remove(ugsOther);
                                return;
                            }
                        }
                        if (flag){
                            fastestQ2Correct.Add(ugs);
                            if(timeRefernce>ugs.question02Time){
                                timeRefernce = ugs.question02Time;
                                UGSWinner = ugs;
                                position =2;
                            }
                        }
                    }else{
                        fastestQ2Correct.Add(ugs);
                        if(timeRefernce>ugs.question02Time){
                            timeRefernce = ugs.question02Time;
                            UGSWinner = ugs;
                            position =2;
                        }
                    }    
                }
            }
        }
        // This is the speed bonus for question 2, with ties rewarded the same way as for question
        // 1.
        foreach (UserGameState ugs in fastestQ2Correct){
                if (ugs==player1){
                    contPlayer1 +=  1;
                }
                else if (ugs==player2){
                    contPlayer2 +=  1;
                }
                else if (ugs==player3){
                    contPlayer3 +=  1;
                }
            }

        // This is the same scoring for question 3, again replacing the reference time only on a
        // strictly smaller value.
        foreach (UserGameState ugs in players){
            if (ugs.question03Correct)
            {
                //bonus 3 por ser correcta
                 if(ugs == player1){
                    contPlayer1 += 3;
                }
                else if (ugs==player2){
                    contPlayer2 += 3;
                }
                else if (ugs==player3){
                    contPlayer3 += 3;
                }

                //En Caso de que solo este una en el array de respuesta correctas
                bool answerRapidez = true;
                foreach (UserGameState ugsOther in players){
                    if((ugsOther!=ugs)&&(ugsOther.question03Correct) && (ugs.question03Time > ugsOther.question03Time)){
                        answerRapidez =false;
                    }
                }
                if(answerRapidez){
                    if(fastestQ3Correct.Count != 0){
                        bool flag = true;
                        foreach (UserGameState ugsOther in fastestQ3Correct)
                        {
                            if(ugs.question03Time > ugsOther.question03Time){
                                flag = false;
                            }
                            if(ugs.question03Time < ugsOther.question03Time){
                                fastestQ3Correct.Remove(ugsOther);
                                return;
                            }
                        }
                        if (flag){
                            fastestQ3Correct.Add(ugs);
                            if(timeRefernce>ugs.question03Time){
                                timeRefernce = ugs.question03Time;
                                UGSWinner = ugs;
                                position =3;
                            }
                        }
                    }else{
                        fastestQ3Correct.Add(ugs);
                        if(timeRefernce>ugs.question03Time){
                            timeRefernce = ugs.question03Time;
                            UGSWinner = ugs;
                            position =3;
                        }
                    }    
                }
            }
        }
        // This is the speed bonus for question 3; after this loop, each counter holds the player's
        // final points.
        foreach (UserGameState ugs in fastestQ3Correct){
                if (ugs==player1){
                    contPlayer1 +=  1;
                }
                else if (ugs==player2){
                    contPlayer2 +=  1;
                }
                else if (ugs==player3){
                    contPlayer3 +=  1;
                }
            }
        //veo el numero mayor

        FinalResultOfPlayer frop1 = new FinalResultOfPlayer(this.stats1, false, contPlayer1);
        // All three panels get an entry even when their slot is empty; such entries score 0.
        FinalResultOfPlayer frop2 = new FinalResultOfPlayer(this.stats2, false, contPlayer2);
        FinalResultOfPlayer frop3 = new FinalResultOfPlayer(this.stats3, false, contPlayer3);

        ArrayList arrayPlayerResultados = new ArrayList();
        arrayPlayerResultados.Add(frop1); arrayPlayerResultados.Add(frop2); arrayPlayerResultados.Add(frop3);

        // A panel wins only if no other panel has more points; each panel with more points also
        // clears the win flag on lower ones. Scores of 7, 4 and 7 mark panels 1 and 3 as winners;
        // if all three scores are 0, all three win.
        foreach (FinalResultOfPlayer frop in arrayPlayerResultados){
            bool flag = true;
            foreach (FinalResultOfPlayer f in arrayPlayerResultados){
                if (frop.getPoint() < f.getPoint()){
                    flag = false;
                }
                if(frop.getPoint() > f.getPoint()){
                    f.setWin(false);
                }
            }
            if(flag){
                frop.setWin(true);
            }
        }
        // Every panel receives an explicit true or false, so a flag left from an earlier review is
        // overwritten.
        foreach(FinalResultOfPlayer frop in arrayPlayerResultados){
            if(frop.getWin()){
                frop.getStats().IsVictory(true);
            }else{
                frop.getStats().IsVictory(false);
            }
        }
    }

    /// <summary>
    /// Each call creates its own UserStatistics with its own handlers, so the three reads run
    /// independently. A null action or actionFail simply leaves that event without a handler. The
    /// query filters on the USER field using the player's FillEmptyParseUser result.
    /// </summary>
    public static void ReadStatistics(Action<IEnumerable<ParseObject>> action, Action actionFail, UserGameState ugs){
        UserStatistics us = new UserStatistics();
        if(action != null){
            us.onReadSuccess += action;
        }
        if(actionFail != null){
            us.onReadFail += actionFail;
        }
        us.Read(UserStatistics.USER, ugs.user.FillEmptyParseUser());
    }

    /// <summary>
    /// Each returned row is matched to a panel by user ObjectId, checking players 1, 2 and 3 in
    /// that order; a row matching none is ignored. Each matched row runs SetIconsOfAchievement,
    /// which counts toward statsLoad.
    /// </summary>
    private void WaitLoadStats(IEnumerable<ParseObject> list){
        /*Necesito recibir la lista de UsAchievements  
            recorrer los usergameState y ver si coinciden, si coinciden, no hay problema y paso cada sprite de los achievements*/

        List<ParseObject> listUserStats = new List<ParseObject>();
        listUserStats.AddRange(list);
        for (int i = 0; i < listUserStats.Count; i++)
        {
            UserStatistics userStatistics = new UserStatistics(listUserStats[i]);
            if(userStatistics.user.ObjectId == this.gameStatePlayer1.user.ObjectId){
                SetIconsOfAchievement(userStatistics, new UserAchievement(userStatistics.user), this.stats1);
            }else if(userStatistics.user.ObjectId == this.gameStatePlayer2.user.ObjectId){
                SetIconsOfAchievement(userStatistics, new UserAchievement(userStatistics.user), this.stats2);
            }else if(userStatistics.user.ObjectId == this.gameStatePlayer3.user.ObjectId){
                SetIconsOfAchievement(userStatistics, new UserAchievement(userStatistics.user), this.stats3);
            }
        }
    }

    /// <summary>
    /// A failed read hides the overlay; that panel's badges are left as they are.
    /// </summary>
    private void FailToLoad(){
        Debug.Log("Error cargando ");
        this.backgroundLoadingGO.SetActive(false);
    }

    /// <summary>
    /// Opens the achievement popup only when these statistics belong to the local user and
    /// ListUserAchievementsToShow has at least one entry.
    /// </summary>
    private void CheckAchievementUser(UserStatistics us){
        UnityEngine.Debug.Log ("entro en check achievements");
        UnityEngine.Debug.Log (us.user.ObjectId + "  UserStatistics object id");
        UnityEngine.Debug.Log (UserManager.LocalUser.ObjectId + "Local User object id");
        if(us.user.ObjectId == UserManager.LocalUser.ObjectId && UserAchievementManager.ListUserAchievementsToShow!=null && UserAchievementManager.ListUserAchievementsToShow.Count>0){
            rootApp.ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ACHIEVEMENT);
            UnityEngine.Debug.Log("entro en el if de Check Achievements");
            return;
        }
    }

    /// <summary>
    /// All three badges start as locked bronze. Each category then tests gold, silver and bronze in
    /// that order, so the highest level reached is shown. countTotal is true only when the panel's
    /// user is the local user, and it is passed through to HasAchievement.
    /// </summary>
    private void SetIconsOfAchievement(UserStatistics userStatistic, UserAchievement userAchievement, ReviewUserInfo player){
        bool countTotal= false;
        if(userAchievement.userId == UserManager.LocalUser.ObjectId){
            countTotal=true;
        }
        player.achievementSolo.spriteName = UserAchievement.SPRITE_SINGLE_BRONZE_LOCK;
        player.achievementTeam.spriteName = UserAchievement.SPRITE_TEAM_BRONZE_LOCK;
        player.achievementTopic.spriteName = UserAchievement.SPRITE_TOPIC_BRONZE_LOCK;
        if(userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME, UserAchievement.ACHIEVEMENT_LEVEL.GOLD, userStatistic,countTotal)){
            player.achievementSolo.spriteName = UserAchievement.SPRITE_SINGLE_GOLD;
        }else if (userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME, UserAchievement.ACHIEVEMENT_LEVEL.SILVER, userStatistic,countTotal)){
            player.achievementSolo.spriteName = UserAchievement.SPRITE_SINGLE_SILVER;
        }else if (userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME, UserAchievement.ACHIEVEMENT_LEVEL.BRONZE, userStatistic,countTotal)){
            player.achievementSolo.spriteName = UserAchievement.SPRITE_SINGLE_BRONZE;
        }

        if(userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME, UserAchievement.ACHIEVEMENT_LEVEL.GOLD, userStatistic,countTotal)){
            player.achievementTeam.spriteName = UserAchievement.SPRITE_TEAM_GOLD;
        }else if (userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME, UserAchievement.ACHIEVEMENT_LEVEL.SILVER, userStatistic,countTotal)){
            player.achievementTeam.spriteName = UserAchievement.SPRITE_TEAM_SILVER;
        }else if (userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME, UserAchievement.ACHIEVEMENT_LEVEL.BRONZE, userStatistic,countTotal)){
            player.achievementTeam.spriteName = UserAchievement.SPRITE_TEAM_BRONZE;
        }
        
        if(userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TOPIC, UserAchievement.ACHIEVEMENT_LEVEL.GOLD, userStatistic,countTotal)){
            player.achievementTopic.spriteName = UserAchievement.SPRITE_TOPIC_GOLD;
        }else if (userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TOPIC, UserAchievement.ACHIEVEMENT_LEVEL.SILVER, userStatistic,countTotal)){
            player.achievementTopic.spriteName = UserAchievement.SPRITE_TOPIC_SILVER;
        }else if (userAchievement.HasAchievement(UserAchievement.ACHIEVEMENT_TYPE.TOPIC, UserAchievement.ACHIEVEMENT_LEVEL.BRONZE, userStatistic,countTotal)){
            player.achievementTopic.spriteName = UserAchievement.SPRITE_TOPIC_BRONZE;
        }

        // This counts processed rows, not distinct panels, so a second row for the same user also
        // counts toward 3.
        this.statsLoad++;
        if(this.statsLoad>=3)
        {
            this.backgroundLoadingGO.SetActive(false);
            if(UserAchievementManager.ShowAchievementUnlocked()){
                rootApp.ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ACHIEVEMENT);
            }
        }
    }

    
    /// <summary>
    /// Pairs a panel with its points and a win flag for the winner pass in CheckTimes.
    /// </summary>
    class FinalResultOfPlayer{
        
        ReviewUserInfo stat;
        bool win;
        int point;

        public FinalResultOfPlayer(ReviewUserInfo statsPlayer, bool winner, int points)
        {
            this.stat = statsPlayer;
            this.win = winner;
            this.point = points;
        }
        public ReviewUserInfo getStats ()
        {
          return this.stat;
        }

        public bool getWin ()
        {
           return this.win;
        }

        public void setWin(bool winner)
        {
            this.win = winner;
        }
        public int getPoint ()
        {
            return this.point;
        }
    }

    /// <summary>
    /// Resetting badges to locked means the next review starts from a locked state even before its
    /// reads return. GameType is forced to SINGLE_GAME, and the list state is opened with an empty
    /// scene name.
    /// </summary>
    public void OnBackButtonAction(){
        this.stats1.achievementSolo.spriteName = UserAchievement.SPRITE_SINGLE_BRONZE_LOCK;
        this.stats1.achievementTeam.spriteName = UserAchievement.SPRITE_TEAM_BRONZE_LOCK;
        this.stats1.achievementTopic.spriteName = UserAchievement.SPRITE_TOPIC_BRONZE_LOCK;

        this.stats2.achievementSolo.spriteName = UserAchievement.SPRITE_SINGLE_BRONZE_LOCK;
        this.stats2.achievementTeam.spriteName = UserAchievement.SPRITE_TEAM_BRONZE_LOCK;
        this.stats2.achievementTopic.spriteName = UserAchievement.SPRITE_TOPIC_BRONZE_LOCK;

        this.stats3.achievementSolo.spriteName = UserAchievement.SPRITE_SINGLE_BRONZE_LOCK;
        this.stats3.achievementTeam.spriteName = UserAchievement.SPRITE_TEAM_BRONZE_LOCK;
        this.stats3.achievementTopic.spriteName = UserAchievement.SPRITE_TOPIC_BRONZE_LOCK;

        GameManager.GameType = GameManager.GAME_TYPE.SINGLE_GAME;
        rootApp.ChangeState(StateReferenceApp.TYPE_STATE.LIST_SINGLE_GAME, string.Empty);
    }
}
