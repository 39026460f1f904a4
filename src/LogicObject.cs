/*
 * Mirrors records stored in Parse. A subclass sets CLASS, copies its fields into a ParseObject in
 * FillParseObject, and builds queries by overriding PrepareQuery overloads. Save and each Read
 * overload start an async Parse call and give a waiting coroutine to TaskManager.Launch. That
 * coroutine yields until the task completes, logs any errors, and goes to the matching success or
 * fail method. Those methods clear both events of their pair, then call the handlers they took
 * beforehand, so callers subscribe again before every call. objectID ties an instance to its
 * server record and is refreshed after each successful save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Parse;

public class LogicObject {
	/// <summary>
	/// Each event starts as an empty delegate and is reset to one after firing, so none of them is
	/// null anywhere in the shown code.
	/// </summary>
	public event Action onSaveSuccess = delegate() {
	};

	public event Action onSaveFail = delegate() {
	};

	public event Action<IEnumerable<ParseObject>> onReadSuccess = delegate(IEnumerable<ParseObject> obj) {
	};
	
	public event Action onReadFail = delegate() {
	};
	
	/// <summary>
	/// Empty means there is no server record yet. FillParseObject then leaves ObjectId unset so the
	/// save creates one, and PostSaveLogicSetup stores the id Parse assigns.
	/// </summary>
	public string objectID = string.Empty;
	public string CLASS = string.Empty; 
	
	public LogicObject(){}
	
	public virtual void Save(){
		ParseObject parseObj	= this.FillParseObject ();
		Debug.Log ("Salvando...." + this.objectID + ", class: " + this.CLASS);

		// The ParseObject travels with its save task so that, on success, PostSaveLogicSetup can
		// read the ids Parse gave it.
		TaskManager.Launch (WaitForSaveResult (parseObj.SaveAsync (), parseObj));
	}
	
	/// <summary>
	/// Each Read overload pairs with the PrepareQuery overload that takes the same parameters,
	/// picked by argument types; for example, Read(column, 3) runs PrepareQuery(string, int). The
	/// base versions return null, so a Read overload needs a subclass override of its PrepareQuery.
	/// </summary>
	public virtual void Read(){
		ParseQuery<ParseObject> query = PrepareQuery();
		TaskManager.Launch(WaitForReadListResult(query.FindAsync()));
	}
	
	protected virtual ParseQuery<ParseObject> PrepareQuery (){
		return null;
	}
	
	public virtual void Read(string column){
		ParseQuery<ParseObject> query = PrepareQuery (column);
		TaskManager.Launch(WaitForReadListResult(query.FindAsync()));
	}
	
	protected virtual ParseQuery<ParseObject> PrepareQuery (string column){
		return null;
	}
	
	public virtual void Read(string column, string s){
		ParseQuery<ParseObject> query = PrepareQuery (column, s);
		TaskManager.Launch(WaitForReadListResult(query.FindAsync()));
	}
	
	protected virtual ParseQuery<ParseObject> PrepareQuery (string column, string s){		
		return null;
	}
	
	public virtual void Read(string column, int n){
		ParseQuery<ParseObject> query = PrepareQuery (column, n);
		TaskManager.Launch(WaitForReadListResult(query.FindAsync()));
	}
	
	protected virtual ParseQuery<ParseObject> PrepareQuery (string column, int n){
		return null;
	}
	
	public virtual void Read(string column, bool b){
		ParseQuery<ParseObject> query = PrepareQuery (column, b);
		TaskManager.Launch(WaitForReadListResult(query.FindAsync()));
	}
	
	protected virtual ParseQuery<ParseObject> PrepareQuery (string column, bool b){
		return null;
	}
	
	public virtual void Read(string column, ParseObject po){
		ParseQuery<ParseObject> query = PrepareQuery (column, po);
		TaskManager.Launch(WaitForReadListResult(query.FindAsync()));
	}
	
	protected virtual ParseQuery<ParseObject> PrepareQuery (string column, ParseObject po){
		return null;
	}
	
	public virtual void Read(string column, string[] array){
		ParseQuery<ParseObject> query = PrepareQuery (column, array);
		TaskManager.Launch(WaitForReadListResult(query.FindAsync()));
	}
	
	protected virtual ParseQuery<ParseObject> PrepareQuery (string column, string[] array){
		return null;
	}
	
	protected IEnumerator WaitForReadListResult (Task<IEnumerable<ParseObject>> task){
		// Checks the task again on each resumption instead of blocking, so the caller's thread
		// keeps running while Parse works.
		while (!task.IsCompleted) {
			yield return null;
		}
		if (task.IsFaulted || task.IsCanceled) {
			this.ShowErrors (task.Exception);
			this.ReadFail ();
		} else {
			this.ReadSuccess (task.Result);
		}
	}
	
	protected IEnumerator WaitForSaveResult (Task task, ParseObject parseObj) {
		while (!task.IsCompleted) {
			yield return null;
		}
		if (task.IsFaulted || task.IsCanceled) {
			this.ShowErrors (task.Exception);
			this.SaveFail ();
		} else {
			// The new objectID is stored before the success handlers run, so a handler can read it
			// or save this instance again as the same record.
			this.PostSaveLogicSetup (parseObj);
			this.SaveSuccess ();
		}
	}
	
	public virtual ParseObject FillParseObject(){
		ParseObject newPO = new ParseObject (CLASS);
		// Setting ObjectId makes Parse treat the object as the existing record, so SaveAsync
		// updates that row instead of inserting a new one.
		if (objectID != string.Empty) {
			newPO.ObjectId = this.objectID;
		}
		return newPO;
	}
	
	/// <summary>
	/// The handlers fire once: the success and fail handlers of a Save are both cleared before they
	/// run, so each Save needs its own subscriptions, and a handler that saves again (a retry) is not
	/// called back by that save. The same applies to the other three result methods.
	/// </summary>
	protected virtual void SaveSuccess(){
		Debug.Log ("Success...");
		Action handlers = this.onSaveSuccess;
		this.onSaveSuccess = delegate() {
		};
		this.onSaveFail = delegate() {
		};

		if (handlers != null) {
			handlers ();
		}
	}
	
	protected virtual void SaveFail(){
		Action handlers = this.onSaveFail;
		this.onSaveSuccess = delegate() {
		};
		this.onSaveFail = delegate() {
		};

		if (handlers != null) {
			handlers ();
		}
	}
	
	protected virtual void ReadSuccess (IEnumerable<ParseObject> listLogicObject){
		Action<IEnumerable<ParseObject>> handlers = this.onReadSuccess;
		this.onReadSuccess = delegate(IEnumerable<ParseObject> obj) {
		};
		this.onReadFail = delegate() {
		};

		if (handlers != null) {
			handlers (listLogicObject);
		}
	}
	
	protected virtual void ReadFail(){
		Action handlers = this.onReadFail;
		this.onReadSuccess = delegate(IEnumerable<ParseObject> obj) {
		};
		this.onReadFail = delegate() {
		};

		if (handlers != null) {
			handlers ();
		}
	}

	/// <summary>
	/// A cancelled task has no exception, so there is nothing more to log for it.
	/// </summary>
	protected virtual void ShowErrors(AggregateException aggregateException) {
		Debug.LogError ("Fail: " + aggregateException);
		if (aggregateException == null) {
			return;
		}
		foreach (Exception e in aggregateException.InnerExceptions) {
			Debug.LogError("Error message: " + e.Message);
			Debug.LogError("Error help link: " + e.HelpLink);
			Debug.LogError("Error StackTrace: " + e.StackTrace);
		}
	}
	
	protected virtual void PostSaveLogicSetup(ParseObject po) {
		this.objectID = po.ObjectId;
	}
}
