/*
 * Drives the account screen: each activation rebuilds the avatar picker and fills the name, team,
 * avatar, frame and achievement badges from the local user, with pending edits taking precedence.
 * Pending edits live in the static new_* fields, so they survive state switches. A name typed
 * here, a team picked in MyTeamState or a team created in NewTeamState is still shown when this
 * state comes back. Activate also snapshots the user's values into the old_* fields.
 * OnBackButtonAction compares the pending edits with that snapshot and calls
 * UserManager.UpdateUser only when something changed, leaving the result to the success or fail
 * callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class MyAccountState : StateApp
{

    #region Relations Sprites
    /// <summary>
    /// Badge sprite names for the three achievement categories. Each category has a locked bronze
    /// variant, used when it reaches none of the three levels.
    /// </summary>
    public static readonly string SPRITE_SINGLE_BRONZE_LOCK = "bronce_individual_lock";
    public static readonly string SPRITE_SINGLE_BRONZE = "bronce_individual";
    public static readonly string SPRITE_SINGLE_SILVER = "plata_individual";
    public static readonly string SPRITE_SINGLE_GOLD = "oro_individual";
    public static readonly string SPRITE_TEAM_BRONZE_LOCK = "bronce_equipos_lock";
    public static readonly string SPRITE_TEAM_BRONZE = "bronce_equipos";
    public static readonly string SPRITE_TEAM_SILVER = "plata_equipos";
    public static readonly string SPRITE_TEAM_GOLD = "oro_equipos";
    public static readonly string SPRITE_TOPIC_BRONZE_LOCK = "bronce_tema_lock";
    public static readonly string SPRITE_TOPIC_BRONZE = "bronce_tema";
    public static readonly string SPRITE_TOPIC_SILVER = "plata_tema";
    public static readonly string SPRITE_TOPIC_GOLD = "oro_tema";
    /// <summary>
    /// Avatar frame sprites, chosen by the user's total achievement level.
    /// </summary>
    public static readonly string SPRITE_FRAME_AVATAR_BRONZE = "marco_bronce";
    public static readonly string SPRITE_FRAME_AVATAR_SILVER = "marco_plata";
    public static readonly string SPRITE_FRAME_AVATAR_GOLD = "marco_oro";
    /// <summary>
    /// Localization keys for the team button: join when the team label is empty, change team
    /// otherwise.
    /// </summary>
    public static readonly string KEY_BUTTON_JOIN = "myaccount_join";
    public static readonly string KEY_BUTTON_CHANGE = "myaccount_changeteam";

    #endregion

    #region Dinamics Variables
    /// <summary>
    /// Pending edits, kept across state switches because they are static; empty means nothing is
    /// pending. new_sprite holds "atlasName.spriteName" once an avatar is picked, and MyTeamState
    /// and NewTeamState write new_nameTeam directly.
    /// </summary>
    public static string new_sprite = string.Empty;
    public static string new_nameTeam = string.Empty;
    public static string new_nameUser = string.Empty;
    #endregion

    #region Publics Variables
    //Datos Generales
    public UIInput inputNameUser;
    public UILabel labelNameTeam;
    public LocaliceLabelBehavior labelButtonChangeTeam;

    public UISprite spriteAvatarSelected;
    public UISprite spriteFrameAvatar;
    public GameObject iconBronzeGO;
    public GameObject iconSilverGO;
    public GameObject iconGoldGO;

    public GameObject scrollGO;
    public UIScrollView scrollView;
    public UIGrid scrollGrid;
    public GameObject scrollEntryPrefab;
    /// <summary>
    /// Snapshot of the user's avatar, team and name taken in Activate; OnBackButtonAction compares
    /// the pending edits against it to decide whether an update is needed.
    /// </summary>
    public static string old_sprite;
    public static string old_nameTeam;
    public static string old_nameUser;

    //Logro Actual
    public UISprite singleAchievement;
    public UISprite teamAchievement;
    public UISprite topicAchievement; 
    #endregion

    #region Privates variables

    /// <summary>
    /// Avatar entries created by CreateEntry. The list is null until the first FillScrollAvatars
    /// call and is emptied at the start of Activate when the grid has children.
    /// </summary>
    List<AvatarScrollEntry> scrollEntryList;
    #endregion

    #region Implements from StateApp
    public override void InitState()
    {
    }

    public override void Activate()
    {
        //Limpiando la lista
        if (scrollGrid.GetChildList().size > 0)
        {
            // Destroying each tracked entry and clearing the list keeps the picker from holding
            // duplicates when FillScrollAvatars adds every avatar again.
            foreach (var entry in scrollEntryList)
            {
                Destroy(entry.gameObject);
            }
            scrollEntryList.Clear();           
        }
        // The refill runs 0.1 s later through Invoke. Unity removes destroyed objects only at the
        // end of the frame, so by then the old entries are out of the grid.
        Invoke("FillScrollAvatars", 0.1f);

        //**Character Assets**/
        //check if it has a team
        if (UserManager.LocalUser.teamSelected == null)
        {
            // With no team on the user, the label shows only a pending team, such as one just
            // picked in MyTeamState. The empty snapshot also means any non-empty pick counts as a
            // change on save.
            old_nameTeam = string.Empty;
            labelNameTeam.text = MyAccountState.new_nameTeam;
        }
        else
        {
            // The stored team is copied into new_nameTeam only when no other team is pending, so a
            // pick made in MyTeamState wins over the stored one.
            old_nameTeam = UserManager.LocalUser.teamSelected;
            //se actauliza con el id del nuevo equipo seleccionado
            if (UserManager.LocalUser.teamSelected != string.Empty && new_nameTeam == string.Empty)
            {
                MyAccountState.new_nameTeam = UserManager.LocalUser.teamSelected;
                labelNameTeam.text = MyAccountState.new_nameTeam;
            }
            //check if exists a change mytem 
            else if (new_nameTeam != string.Empty)
            {
                labelNameTeam.text = new_nameTeam;
            }
            else
            {
                // Reached only when both the stored team and the pending team are empty; the label
                // keeps the text it already had.
                MyAccountState.new_nameTeam = string.Empty;
            }
        }

        // The key follows the label, not the user record: a pending team with no stored team still
        // shows the change-team key.
        if (labelNameTeam.text == string.Empty)
        {
            labelButtonChangeTeam.UpdateKey(KEY_BUTTON_JOIN);
        }
        else
        {
            labelButtonChangeTeam.UpdateKey(KEY_BUTTON_CHANGE);
        }

        //Life Chaging name user
        old_nameUser = UserManager.LocalUser.Username;
        // A name typed before leaving for MyTeamState is restored from new_nameUser; otherwise the
        // stored username is shown.
        if (new_nameUser != string.Empty)
        {
            inputNameUser.value = new_nameUser;
        }
        else
        {
            inputNameUser.value = UserManager.LocalUser.Username;
        }
        //if have a new sprite that was selected
        old_sprite = UserManager.LocalUser.avatarSelected;
        // A pending avatar has the form "atlas.sprite". For example, "set1.face3" loads atlas
        // "set1" from Resources under PATH_AVATAR_ATLAS and shows sprite "face3". Only the first
        // two parts are used.
        if (new_sprite != string.Empty)
        {
            string[] split_name = new_sprite.Split('.');
            spriteAvatarSelected.atlas = Resources.Load<UIAtlas>(AppAtlasVaues.PATH_AVATAR_ATLAS + "/" + split_name[0]);
            Debug.Log(AppAtlasVaues.PATH_AVATAR_ATLAS + "/" + split_name[0]);
            spriteAvatarSelected.spriteName = split_name[1];
        }
        else
        {
            spriteAvatarSelected.atlas = UserManager.GetAtlasFromAvatarUser();
            spriteAvatarSelected.spriteName = UserManager.GetSpriteFromAvatarUser();
            // Seeding new_sprite with the stored avatar makes it equal old_sprite, so
            // OnBackButtonAction sees no avatar change unless one is picked.
            new_sprite = UserManager.LocalUser.avatarSelected;
        }

        // Frame and icons are cumulative: bronze shows one icon, silver two, gold three. NOTHING
        // hides the frame and all icons, and any other level leaves them as they were.
        UserAchievement.ACHIEVEMENT_LEVEL totalLevel = UserAchievementManager.GetAchievementLocalTotalLevel();
        if (totalLevel == UserAchievement.ACHIEVEMENT_LEVEL.NOTHING)
        {
            spriteFrameAvatar.gameObject.SetActive(false);
            iconBronzeGO.SetActive(false);
            iconSilverGO.SetActive(false);
            iconGoldGO.SetActive(false);
        }
        else if (totalLevel == UserAchievement.ACHIEVEMENT_LEVEL.BRONZE)
        {
            spriteFrameAvatar.gameObject.SetActive(true);
            spriteFrameAvatar.spriteName = MyAccountState.SPRITE_FRAME_AVATAR_BRONZE;
            iconBronzeGO.SetActive(true);
            iconSilverGO.SetActive(false);
            iconGoldGO.SetActive(false);
        }
        else if (totalLevel == UserAchievement.ACHIEVEMENT_LEVEL.SILVER)
        {
            spriteFrameAvatar.gameObject.SetActive(true);
            spriteFrameAvatar.spriteName = MyAccountState.SPRITE_FRAME_AVATAR_SILVER;
            iconBronzeGO.SetActive(true);
            iconSilverGO.SetActive(true);
            iconGoldGO.SetActive(false);
        }
        else if (totalLevel == UserAchievement.ACHIEVEMENT_LEVEL.GOLD)
        {
            spriteFrameAvatar.gameObject.SetActive(true);
            spriteFrameAvatar.spriteName = MyAccountState.SPRITE_FRAME_AVATAR_GOLD;
            iconBronzeGO.SetActive(true);
            iconSilverGO.SetActive(true);
            iconGoldGO.SetActive(true);
        }

        //Fill info Achievement
        //Achiviment Single Player
        singleAchievement.spriteName = SPRITE_SINGLE_BRONZE_LOCK;
        teamAchievement.spriteName = SPRITE_TEAM_BRONZE_LOCK;
        topicAchievement.spriteName = SPRITE_TOPIC_BRONZE_LOCK;
        // The three badges have just been reset to their locked sprites. Each is replaced only for
        // GOLD, SILVER or BRONZE, so any other level, such as NOTHING, leaves it locked.
        UserAchievement.ACHIEVEMENT_LEVEL level = UserAchievementManager.GetAchievementLocalLevel(UserAchievement.ACHIEVEMENT_TYPE.SINGLE_GAME);
        if (level == UserAchievement.ACHIEVEMENT_LEVEL.GOLD)
        {
            singleAchievement.spriteName = SPRITE_SINGLE_GOLD;
        }
        else if (level == UserAchievement.ACHIEVEMENT_LEVEL.SILVER)
        {
            singleAchievement.spriteName = SPRITE_SINGLE_SILVER;
        }
        else if (level == UserAchievement.ACHIEVEMENT_LEVEL.BRONZE)
        {
            singleAchievement.spriteName = SPRITE_SINGLE_BRONZE;
        }

        //Achiviment Team
        level = UserAchievementManager.GetAchievementLocalLevel(UserAchievement.ACHIEVEMENT_TYPE.TEAM_GAME);
        if (level == UserAchievement.ACHIEVEMENT_LEVEL.GOLD)
        {
            teamAchievement.spriteName = SPRITE_TEAM_GOLD;
        }
        else if (level == UserAchievement.ACHIEVEMENT_LEVEL.SILVER)
        {
            teamAchievement.spriteName = SPRITE_TEAM_SILVER;
        }
        else if (level == UserAchievement.ACHIEVEMENT_LEVEL.BRONZE)
        {
            teamAchievement.spriteName = SPRITE_TEAM_BRONZE;
        }

        //Achiviment Topic
        level = UserAchievementManager.GetAchievementLocalLevel(UserAchievement.ACHIEVEMENT_TYPE.TOPIC);
        if (level == UserAchievement.ACHIEVEMENT_LEVEL.GOLD)
        {
            topicAchievement.spriteName = SPRITE_TOPIC_GOLD;
        }
        else if (level == UserAchievement.ACHIEVEMENT_LEVEL.SILVER)
        {
            topicAchievement.spriteName = SPRITE_TOPIC_SILVER;
        }
        else if (level == UserAchievement.ACHIEVEMENT_LEVEL.BRONZE)
        {
            topicAchievement.spriteName = SPRITE_TOPIC_BRONZE;
        }
    }

    public override void Desactivate()
    {
    }
    #endregion

    #region Auxiliar Methods

    /// <summary>
    /// Rellena el scroll de avatares con el atlas del usuario
    /// </summary>
    void FillScrollAvatars()
    {
        // This first pass lays out the grid without the destroyed entries; the pass at the end
        // lays out the new entries and scrolls back to the start.
        scrollGrid.Reposition();
        scrollGO.GetComponent<UIScrollView>().ResetPosition();
        scrollGO.GetComponent<UIScrollView>().UpdatePosition();

        if (scrollEntryList == null)
        {
            scrollEntryList = new List<AvatarScrollEntry>();
        }


        //cargo todos los atlas que tiene el usuario
        UIAtlas[] listAtlasUser = UserManager.GetAtlasUnlockedFromUser();

        // Null atlases are skipped, and every sprite of each remaining atlas becomes one entry, so
        // the picker offers all avatars of all unlocked atlases.
        foreach (var atlas in listAtlasUser)
        {
            if (atlas != null)
            {
                
                //por cada atlas a su vez le cargo sus sprites
                BetterList<string> listAvatarSprite = atlas.GetListOfSprites();
                foreach (var avatar in listAvatarSprite)
                {
                    //entrada en el scroll
                    CreateEntry(avatar, atlas);
                }
            }
        }
        scrollGrid.Reposition();
        scrollGO.GetComponent<UIScrollView>().ResetPosition();
        scrollGO.GetComponent<UIScrollView>().UpdatePosition();
    }

    /// <summary>
    /// Crea la entrada de avatar osbre el atlas seleccionado
    /// </summary>
    /// <param name="avatarName">nombre del sprite</param>
    /// <param name="atlasSelected">nombre del atlas</param>
    void CreateEntry(string avatarName, UIAtlas atlasSelected)
    {
        // Entries are children of the grid, so Reposition lays them out. Each entry keeps its
        // atlas and sprite name, and its onClick is handled by OnClickScrollEntry.
        GameObject scrollEntryGO = NGUITools.AddChild(scrollGrid.gameObject, scrollEntryPrefab);
        AvatarScrollEntry tempScrollEntry = scrollEntryGO.GetComponent<AvatarScrollEntry>();
        tempScrollEntry.onClick += OnClickScrollEntry;
        //utile variables para realizar la carga de forma mas sencilla
        tempScrollEntry.AtlasAvatar = atlasSelected;
        tempScrollEntry.SpriteAvatar = avatarName;
        //utiles variables
        tempScrollEntry.gameObject.name = avatarName;
        // Tracking the entry lets Activate destroy it later and lets OnClickScrollEntry notify it
        // of a selection.
        scrollEntryList.Add(tempScrollEntry);
    }



    #endregion

    #region Events Actions

    /// <summary>
    /// Select the clicked avatar as the new avatar
    /// </summary>
    void OnClickScrollEntry(string nameAvatar, UIAtlas atlasSelected)
    {
        spriteAvatarSelected.spriteName = nameAvatar;
        // Stored as "atlasName.spriteName", the form Activate splits on '.' to restore the preview
        // after a trip to another state.
        MyAccountState.new_sprite = atlasSelected.name + "." + nameAvatar;
        //creo los atlas en el loading
        spriteAvatarSelected.atlas = Resources.Load<UIAtlas>(AppAtlasVaues.PATH_AVATAR_ATLAS + "/" + atlasSelected.name);
        Debug.Log(AppAtlasVaues.PATH_AVATAR_ATLAS + "/" + atlasSelected.name);

        spriteAvatarSelected.spriteName = nameAvatar;

        Debug.Log("seleciono el avatar :" + new_sprite);
        //Removiendo el seleccinado
        foreach (var entry in scrollEntryList)
        {
            // Every entry receives only the chosen sprite name, not its atlas.
            entry.AvatarSelected(nameAvatar);
        }                
    }

    /// <summary>
    /// Clear the pending changes and change the current state to profile
    /// </summary>
    void OnChangeSuccessAction()
    {
        // Clearing the pending edits makes the next Activate read everything from the updated
        // user.
        new_nameUser = string.Empty;
        new_sprite = string.Empty;
        new_nameTeam = string.Empty;
        Debug.Log("User " + UserManager.LocalUser.Username + ", changed");
        rootApp.ChangeState(StateReferenceApp.TYPE_STATE.PROFILE, string.Empty);
    }

    /// <summary>
    /// Show the update user error popup
    /// </summary>
    void OnChangeFailAction()
    {
        // Pending edits are not cleared here, so they stay in place for another try.
        Debug.LogError("[Error] cambio de datos  de usuario");
        ErrorManager.ErrorType = ErrorManager.ERROR_TYPE.UPDATE_USER;
        rootApp.ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ALERT);
    }
    #endregion

    #region Events Buttons
    /// <summary>
    /// Update the current data user and return to profile state
    /// </summary>
    public void OnBackButtonAction()
    {       
        // An update is sent when the name differs from the snapshot, or the team or avatar differs
        // from it and is not empty; the name is set on the user before the save.
        if (old_nameUser != inputNameUser.value || old_nameTeam != new_nameTeam && new_nameTeam != string.Empty || (old_sprite != new_sprite && new_sprite != string.Empty))
        {
            // The name from the input is written on every save, even when only the team or avatar
            // changed.
            UserManager.LocalUser.Username = inputNameUser.value;
            // The team and avatar are applied only when they differ from the snapshot and are not
            // empty, so a save never clears a stored team or avatar.
            if (old_nameTeam != MyAccountState.new_nameTeam && new_nameTeam != string.Empty)
            {
                UserManager.LocalUser.teamSelected = new_nameTeam;
                Debug.Log("nameTeam");
                Debug.Log(old_nameTeam);
                Debug.Log(new_nameTeam);
            }

            if (old_sprite != new_sprite && new_sprite != string.Empty)
            {
                UserManager.LocalUser.avatarSelected = new_sprite;
                Debug.Log("Sprite");
                Debug.Log(old_sprite);
                Debug.Log(new_sprite);
            }
            // Subscribed on every save; UserManager clears them once the update ends.
            UserManager.onUpdateSuccessEvent += OnChangeSuccessAction;
            UserManager.onUpdateFailEvent += OnChangeFailAction;
            UserManager.UpdateUser(inputNameUser.value);
        }
        else
        {
            // Nothing changed, so no update is sent and the pending fields are left as they are.
            rootApp.ChangeState(StateReferenceApp.TYPE_STATE.PROFILE, string.Empty);
        }
    }

    /// <summary>
    /// Logout the current user and change state to login
    /// </summary>
    public void OnLogoutButtonAction()
    {
        // Pending edits are cleared before logout so a later account screen does not start with
        // this user's edits.
        new_nameUser = string.Empty;
        new_sprite = string.Empty;
        new_nameTeam = string.Empty;
        UserManager.Logout();
        rootApp.ChangeState(StateReferenceApp.TYPE_STATE.LOGIN, AppScenes.SCENE_LOGIN);
    }

    /// <summary>
    /// Update do Change State TO Edit or view My tem
    /// </summary>
    public void OnChangeTeamButtonAction()
    {
        if (inputNameUser.value != string.Empty)
        {
            // Keeping the typed name in new_nameUser lets Activate restore it when MyTeamState
            // returns here.
            new_nameUser = inputNameUser.value;
            ViQuizFlurry.ChangeTeam();
            rootApp.ChangeState(StateReferenceApp.TYPE_STATE.MY_TEAM, string.Empty);
        }
        else //error al cambiar los datos
        {
            // An empty name is treated as a failed update: it shows the same alert and stays on
            // this screen.
            OnChangeFailAction();
        }      
    }

    #endregion
}
