/*
 * Shows queued achievements one at a time, in list order. Activate shows the head of
 * UserAchievementManager.ListUserAchievementsToShow when the list exists and is not empty.
 * ShowAchievement marks that achievement seen and saves it, sets the label key and sprite from its
 * type and level, and sends the analytics call for its level. It then removes the achievement from
 * the queue. Each press of OK shows the next one until the queue is empty, then hides the popup.
 */
using System.Linq;
using UnityEngine;
using System;

public class PopupAchievementState : StateApp
{
    #region Labels Achievement

    /// <summary>
    /// One sprite name and one localization key for each pairing of type (single, team, topic) and
    /// level (bronze, silver, gold), nine of each. ShowAchievement picks one of each.
    /// </summary>
    public static readonly string SPRITE_BRONZE_INDIVIDUAL = "bronce_individual";
    public static readonly string SPRITE_SILVER_INDIVIDUAL = "plata_individual";
    public static readonly string SPRITE_GOLD_INDIVIDUAL = "oro_individual";
    public static readonly string SPRITE_BRONZE_TEAM = "bronce_equipos";
    public static readonly string SPRITE_SILVER_TEAM = "plata_equipos";
    public static readonly string SPRITE_GOLD_TEAM = "oro_equipos";
    public static readonly string SPRITE_BRONZE_TOPIC = "bronce_tema";
    public static readonly string SPRITE_SILVER_TOPIC = "plata_tema";
    public static readonly string SPRITE_GOLD_TOPIC = "oro_tema";
    public static readonly string KEY_BRONZE_INDIVIDUAL = "popupachievement_bronze_single";
    public static readonly string KEY_SILVER_INDIVIDUAL = "popupachievement_silver_single";
    public static readonly string KEY_GOLD_INDIVIDUAL = "popupachievement_gold_single";
    public static readonly string KEY_BRONZE_TEAM = "popupachievement_bronze_team";
    public static readonly string KEY_SILVER_TEAM = "popupachievement_silver_team";
    public static readonly string KEY_GOLD_TEAM = "popupachievement_gold_team";
    public static readonly string KEY_BRONZE_TOPIC = "popupachievement_bronze_topic";
    public static readonly string KEY_SILVER_TOPIC = "popupachievement_silver_topic";
    public static readonly string KEY_GOLD_TOPIC = "popupachievement_gold_topic";
    #endregion

    #region Publics Variables
    /// <summary>
    /// Label and sprite reused for every queued achievement; each ShowAchievement call overwrites
    /// them.
    /// </summary>
    public LocaliceLabelBehavior labelNameAchievement;
    public UISprite spriteAchievement;
    #endregion 

    #region Implements from StateApp

    /// <summary>
    /// Init method
    /// </summary>
    public override void InitState()
    {

    }

    /// <summary>
    /// Activate state
    /// </summary>
    public override void Activate()
    {
        // A null list and an empty list both show nothing, leaving the label and sprite as they
        // were.
        if (UserAchievementManager.ListUserAchievementsToShow != null)
        {
            Debug.Log("Achievements a mostrar: " + UserAchievementManager.ListUserAchievementsToShow.Count);
            if (UserAchievementManager.ListUserAchievementsToShow.Count > 0)
            {
                ShowAchievement();
            }
        }
        else
        {
            Debug.Log("--> Nada que mostrar");
        }
    }

  
    /// <summary>
    /// Desactivate state
    /// </summary>
    public override void Desactivate()
    {
    }
    #endregion

    #region Auxiliar Methods  
        
    void ShowAchievement()
    {
        // The head of the queue is always taken, so achievements appear in the order they were
        // queued.
        UserAchievement userAch = UserAchievementManager.ListUserAchievementsToShow[0];
        // The seen flag is set and saved before display, whatever the type or level.
        userAch.seeByUser = true;
        userAch.Save();
        // An achievement whose type or level matches none of these branches keeps the previous
        // label and sprite but is still removed from the queue.
        if (userAch.typeAchievement == UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME)
        {
            if (userAch.levelAchievement == UserAchievement.ACHIEVEMENT_LEVEL.BRONZE)
            {
                // The unlock call depends only on the level, so a team silver and a topic silver
                // send the same event.
                ViQuizFlurry.AchievementBronzeUnlock();
                labelNameAchievement.UpdateKey(KEY_BRONZE_INDIVIDUAL);
                spriteAchievement.spriteName = SPRITE_BRONZE_INDIVIDUAL;
            }
            else if (userAch.levelAchievement == UserAchievement.ACHIEVEMENT_LEVEL.SILVER)
            {
                ViQuizFlurry.AchievementSilverUnlock();
                labelNameAchievement.UpdateKey(KEY_SILVER_INDIVIDUAL);
                spriteAchievement.spriteName = SPRITE_SILVER_INDIVIDUAL;
            }
            else if (userAch.levelAchievement == UserAchievement.ACHIEVEMENT_LEVEL.GOLD)
            {
                ViQuizFlurry.AchievementGoldUnlock();
                labelNameAchievement.UpdateKey(KEY_GOLD_INDIVIDUAL);
                spriteAchievement.spriteName = SPRITE_GOLD_INDIVIDUAL;
            }
        }
        else if (userAch.typeAchievement == UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME)
        {
            if (userAch.levelAchievement == UserAchievement.ACHIEVEMENT_LEVEL.BRONZE)
            {
                ViQuizFlurry.AchievementBronzeUnlock();
                labelNameAchievement.UpdateKey(KEY_BRONZE_TEAM);
                spriteAchievement.spriteName = SPRITE_BRONZE_TEAM;
            }
            else if (userAch.levelAchievement == UserAchievement.ACHIEVEMENT_LEVEL.SILVER)
            {
                ViQuizFlurry.AchievementSilverUnlock();
                labelNameAchievement.UpdateKey(KEY_SILVER_TEAM);
                spriteAchievement.spriteName = SPRITE_SILVER_TEAM;
            }
            else if (userAch.levelAchievement == UserAchievement.ACHIEVEMENT_LEVEL.GOLD)
            {
                ViQuizFlurry.AchievementGoldUnlock();
                labelNameAchievement.UpdateKey(KEY_GOLD_TEAM);
                spriteAchievement.spriteName = SPRITE_GOLD_TEAM;
            }
        }
        else if (userAch.typeAchievement == UserAchievement.ACHIEVEMENT_TYPE.TOPIC)
        {
            if (userAch.levelAchievement == UserAchievement.ACHIEVEMENT_LEVEL.BRONZE)
            {
                ViQuizFlurry.AchievementBronzeUnlock();
                labelNameAchievement.UpdateKey(KEY_BRONZE_TOPIC);
                spriteAchievement.spriteName = SPRITE_BRONZE_TOPIC;
            }
            else if (userAch.levelAchievement == UserAchievement.ACHIEVEMENT_LEVEL.SILVER)
            {
                ViQuizFlurry.AchievementSilverUnlock();
                labelNameAchievement.UpdateKey(KEY_SILVER_TOPIC);
                spriteAchievement.spriteName = SPRITE_SILVER_TOPIC;
            }
            else if (userAch.levelAchievement == UserAchievement.ACHIEVEMENT_LEVEL.GOLD)
            {
                ViQuizFlurry.AchievementGoldUnlock();
                labelNameAchievement.UpdateKey(KEY_GOLD_TOPIC);
                spriteAchievement.spriteName = SPRITE_GOLD_TOPIC;
            }
        }
        // Removing the head after display makes the next call take the following entry.
        // ClearAchievements is called once the last one has been shown.
        UserAchievementManager.ListUserAchievementsToShow.RemoveAt(0);
        if (UserAchievementManager.ListUserAchievementsToShow.Count == 0)
        {
            UserAchievementManager.ClearAchievements();
        }
    }


    #endregion


    #region Events Buttons
    /// <summary>
    /// Si en la lista aun tengo para mostrar la muestro si noc lo cierr apopup
    /// </summary>
    public void OnOkButtonAction()
    {
        // Each press shows the next queued achievement; with none left, the popup closes.
        if (UserAchievementManager.ListUserAchievementsToShow.Count > 0)
        {
            ShowAchievement();
        }
        else
        {
            rootApp.HidePopupState();
        }
    }
    #endregion
}
