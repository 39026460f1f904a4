using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using Parse;

/// <summary>
/// Team picker: loads all teams, lets the player choose or filter them, and hands the choice back
/// through MyAccountState.new_nameTeam.
/// </summary>
public class MyTeamState : StateApp
{

    #region Publics Variables
    //scroll con lista de team
    public GameObject scrollGO;
    public UIGrid scrollGrid;
    public GameObject spinerGO;
    public GameObject entryTeamPrefab;
    public UIInput labelSearch;
    public UILabel labelActualTeam;
    #endregion

    #region Privates variables
    //desde que punto realizar la bsuqueda
    int currentQueryTeam;
    //lista de teams initial po
    List<ParseObject> listTeamPO;
    List<TeamScrollEntry> listTeamEntry;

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
        spinerGO.SetActive(true);
        labelActualTeam.text = UserManager.LocalUser.teamSelected;
        //querys de teams
        currentQueryTeam = 0;
        //lisata de objets parse gnerales      
        listTeamPO = new List<ParseObject>();
        scrollGO.SetActive(true);
        //Limpiando la lista
        if (scrollGrid.GetChildList().size > 0)
        {
            // listTeamEntry is created only below, so clearing relies on the grid being empty the
            // first time this state opens.
            Debug.Log(listTeamEntry.Count);
            foreach (var entry in listTeamEntry)
            {
                Destroy(entry.gameObject);
            }
            listTeamEntry.Clear();
        }
        if (listTeamEntry == null){
            listTeamEntry = new List<TeamScrollEntry>();
        }
        // The scroll is hidden until the team list arrives; FillScroll shows it again and hides
        // the spinner.
        scrollGO.SetActive(false);
        //querys de teams
        UserManager.ReadListTeam(WaitMyTeamState, LoadFail);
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
    void WaitMyTeamState(IEnumerable<ParseObject> list)
    {
        // Each loaded batch is appended to listTeamPO and the whole list is redrawn by FillScroll.
        currentQueryTeam++;
        //listas generales    
        listTeamPO.AddRange(list);
        FillScroll();
    }

    void LoadFail()
    {
        Debug.Log("fallo de carga");
    }

    void FillScroll()
    {
        spinerGO.SetActive(false);
        scrollGO.SetActive(true);
        foreach (ParseObject po in listTeamPO)
        {
            //mostrando el contenido actual               
            Team team = new Team(po);
            CreateEntry(team);
        }
        scrollGO.GetComponent<UIScrollView>().ResetPosition();

        scrollGrid.Reposition();
    }

    /// <summary>
    /// Crea la entrada del team
    /// </summary>
    /// <param name="team">team de la entrada</param>
    void CreateEntry(Team team)
    {
        GameObject scrollEntryGO = NGUITools.AddChild(scrollGrid.gameObject, entryTeamPrefab);
        TeamScrollEntry tempScrollEntry = scrollEntryGO.GetComponent<TeamScrollEntry>();
        tempScrollEntry.onClick += OnClickEntry;
        //utile variables para realizar la carga de forma mas sencilla
        tempScrollEntry.Team = team;
        listTeamEntry.Add(tempScrollEntry);       
    }
    
    #endregion

    #region Events Actions

    /// <summary>
    /// fill el label actual
    /// </summary>
    void OnClickEntry(Team team)
    {
        labelActualTeam.text = team.name;
        ViQuizFlurry.JoinTeam();
        MyAccountState.new_nameTeam = team.name;
    }

    #endregion

    #region Events Buttons
    /// <summary>
    /// Back to my account state
    /// </summary>
    public void OnBackButtonAction()
    {
        rootApp.ChangeState(StateReferenceApp.TYPE_STATE.MY_ACCOUNT, string.Empty);
    }

    /// <summary>
    /// New team state
    /// </summary>
    public void ONewTeamButtonAction()
    {
        ViQuizFlurry.CreateTeam();
        rootApp.ChangeState(StateReferenceApp.TYPE_STATE.NEW_TEAM, string.Empty);
    }

    /// <summary>
    /// Show only the teams whose name contains the search text
    /// </summary>
    public void OnSearchTeamButtonAction()
    {
        Debug.Log("Busco " + labelSearch.value);
        if (labelSearch.value != string.Empty)
        {
            List<TeamScrollEntry> matchList = new List<TeamScrollEntry>();
            // Match is case-insensitive on part of the name; all entries are hidden, then only the
            // matches are shown again.
            foreach (var entry in listTeamEntry)
            {
                if (entry.Team.name.ToLower().Contains(labelSearch.value.ToLower()))
                {
                    matchList.Add(entry);
                }
                entry.gameObject.SetActive(false);
            }
            foreach (var entry in matchList)
            {
                Debug.Log("Estan dentro de la busqueda: " + entry.Team.name);
                entry.gameObject.SetActive(true);
            }
            scrollGO.GetComponent<UIScrollView>().ResetPosition();

            scrollGrid.Reposition();
        }
        else
        {
            // An empty search shows every team again.
            foreach (var entry in listTeamEntry)
            {
                entry.gameObject.SetActive(true);
            }
            scrollGO.GetComponent<UIScrollView>().ResetPosition();

            scrollGrid.Reposition();
        }
    }
    #endregion
}
