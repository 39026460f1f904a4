/*
 * Stores a team record in the Team Parse class with a name and a count of won games. Its queries
 * list all teams, filter by a string column, or rank teams by wins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine;
using System.Linq;

public class Team : LogicObject
{
	public static readonly string NAME_COLUMN = "team_name";
	public static readonly string GAMES_WIN_COLUMN = "games_win";
	public static readonly string ORDER_BY_NUMOFGAMES_WIN = "order_by_games_win";
	
	public static event Action<IEnumerable<ParseObject>> onLoadSuccessEvent = delegate(IEnumerable<ParseObject> obj) {
	};
	public static event Action onLoadFailEvent	= delegate() {
	};

	public string name; 
	public int gamesWin;
	
	public Team (){
		CLASS = "Team";
	}

	public Team (ParseObject parseObject){
		CLASS = "Team";
		this.objectID = parseObject.ObjectId;
		this.name = parseObject.Get<string>(Team.NAME_COLUMN);
		this.gamesWin = parseObject.Get<int>(Team.GAMES_WIN_COLUMN);
	}

	public override ParseObject FillParseObject ()
	{
		ParseObject newPO = base.FillParseObject();
		
		newPO [Team.NAME_COLUMN] = this.name;
		newPO [Team.GAMES_WIN_COLUMN] = this.gamesWin;
		return newPO;
	}
	
	/// <summary>
	/// Uses a throwaway Team only to run the query. typeOrder goes to PrepareQuery(string), so
	/// ORDER_BY_NUMOFGAMES_WIN ranks teams by games won and any other value lists them unsorted;
	/// null callbacks are skipped.
	/// </summary>
	public static void ReadRankingGame(Action<IEnumerable<ParseObject>> action, Action actionFail, string typeOrder){
		Team team = new Team ();
		if (action != null) {
			team.onReadSuccess += action;
		}
		if (actionFail != null) {
			team.onReadFail += actionFail;
		}
		team.Read (typeOrder);
	}
	
	protected override ParseQuery<ParseObject> PrepareQuery ()
	{
		ParseQuery<ParseObject> query = ParseObject.GetQuery (this.CLASS);
		return query;
	}
	
	protected override ParseQuery<ParseObject> PrepareQuery (string column, string s)
	{
		ParseQuery<ParseObject> query = ParseObject.GetQuery (this.CLASS);
		query = query.WhereEqualTo(column, s);
		return query;
	}
	
	protected override ParseQuery<ParseObject> PrepareQuery (string column)
	{
		ParseQuery<ParseObject> query = ParseObject.GetQuery (this.CLASS);
		// The argument is a mode flag, not a column name: "order_by_games_win" sorts on the
		// games_win column, highest first.
		if (column == ORDER_BY_NUMOFGAMES_WIN){
            Debug.Log("1.-");
			query = query.OrderByDescending (GAMES_WIN_COLUMN);
			return query;
		}
		return query;
	}
}
