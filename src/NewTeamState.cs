using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using Parse;

/// <summary>
/// Team creation: checks the name against all existing teams before saving a new one.
/// </summary>
public class NewTeamState : StateApp
{

    #region Publics Variables
    public UIInput labelName;
    public UIButton botonSave;
    #endregion

    #region Privates variables
    //lista de teams initial po
    List<ParseObject> listTeamPO;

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
    }

  
    /// <summary>
    /// Desactivate state
    /// </summary>
    public override void Desactivate()
    {
    }
    #endregion

    #region Auxiliar Methods
    /// <summary>
    ///  metodo para solo esperar a la informacion de la tabla
    /// </summary>
    /// <param name="list"></param>
    void WaitTeamState(IEnumerable<ParseObject> list)
    {
        //lisata de objets parse gnerales        
        listTeamPO = new List<ParseObject>();
        listTeamPO.AddRange(list);

        //si el nombre no es vcio
        if (labelName.value != string.Empty)
        {
            bool canSave = true;
            foreach (ParseObject po in listTeamPO)
            {
                Team tempTeam = new Team(po);
                // The match is exact and case-sensitive, so names differing only in case pass.
                if (labelName.value == tempTeam.name)
                {
                    canSave = false;
                }
            }
            // The two reserved team names can never be created.
            if (labelName.value == AppGhost.GHOST1_TEAM || labelName.value == AppGhost.GHOST2_TEAM)
            {
                canSave = false;
            }
            if (canSave)
            {               
                Team newTeam = new Team();
                newTeam.name = labelName.value;                
                newTeam.onSaveSuccess += OnSaveTeamSuccessAction;
                newTeam.onSaveFail += OnSaveTeamFailAction;
                newTeam.Save();
            }
            else
            {
                Debug.Log("Error");
                ErrorManager.ErrorType = ErrorManager.ERROR_TYPE.TEAM_REPEAT;
                rootApp.ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ALERT);
            }
        }
    }
    #endregion
      
    #region Events Actions          

    /// <summary>
    /// Action when my team is saved with success
    /// </summary>
    void OnSaveTeamSuccessAction()
    {
        // The new team becomes the pending selection; the account screen saves it on its back
        // button.
        MyAccountState.new_nameTeam = labelName.value;       
        rootApp.ChangeState(StateReferenceApp.TYPE_STATE.MY_ACCOUNT, string.Empty);
    }

    /// <summary>
    /// Action when my team is saved with fail
    /// </summary>
    void OnSaveTeamFailAction()
    {
        ErrorManager.ErrorType = ErrorManager.ERROR_TYPE.TEAM_REPEAT;
        rootApp.ShowPopupState(StateReferenceApp.POPUP_TYPE_STATE.POPUP_ALERT);
    }
    #endregion

    #region Events Buttons
    /// <summary>
    /// Back to my team state
    /// </summary>
    public void OnBackButtonAction()
    {
        rootApp.ChangeState(StateReferenceApp.TYPE_STATE.MY_TEAM, string.Empty);
    }

    /// <summary>
    /// save the data from local to the cloud
    /// </summary>
    public void OnSaveTeamButtonAction()
    {
        //lisata de objets parse gnerales        
        UserManager.ReadListTeam(WaitTeamState, null);      
    }
    #endregion
}
