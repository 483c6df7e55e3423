/*
 * Wraps the Google Play connection and saved-games managers behind a singleton that signs in and
 * out, writes one named snapshot and reads back the first available one. Results are reported
 * through static events. OnEnable and OnDisable hold the lasting subscriptions, while Save and
 * Load add one-shot handlers that remove themselves when their result arrives. Every public action
 * checks the connection state first and only logs when not connected. A load lists the available
 * saves, then loads the first by title, ending in the success, fail or empty event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using SA.Common.Models;
using UnityEngine;
using UnityEngine.Events;
using Day7SDK;

public class CloudSaveManager : Day7SDK.Singleton<CloudSaveManager>
{
	public Texture2D TextureIcon;
	/// <summary>
	/// The events start as empty delegates, so they can be raised with no null check when nobody
	/// subscribes.
	/// </summary>
	public static event Action<bool> ActionLogin = delegate {  };
	/// <summary>
	/// Success carries the snapshot's string data, its metadata description and its last-modified
	/// timestamp, in that order.
	/// </summary>
	public static event Action<string,string,long> ActionGameLoadSuccess = delegate {  };
	public static event Action ActionGameLoadFail = delegate {  };
	public static event Action ActionGameLoadEmpty = delegate {  };

	private const string DATA_NAME = "Day7GamesSaveFile";
	private const string DATE_TIME = "DateTime";
	private const string CURRENT_TICKS = "CurrentTicks";
	private const string DATA = "Data";

	private bool _isInit = false;

	private const bool LOG = true;

	public bool IsLogin()
	{        
		Debug.Log("IsLogin");
		// Only STATE_CONNECTED counts as logged in; every other state returns false.
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			return true;
		}
		return false;
	}
	public void Login() {

		Debug.Log("Login");
		// The outcome of Connect arrives later through OnConnectionResult, which raises
		// ActionLogin with the success flag.
		if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayConnection.Instance.Connect();
		}
		else
		{
			Debug.Log("GooglePlayConnection.State : " + GooglePlayConnection.State);
		}  
	}

	public void Logout() {
		Debug.Log("Logout");
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayConnection.Instance.Disconnect();
		}
		else
		{
			Debug.Log("GooglePlayConnection.State : " + GooglePlayConnection.State);
		}  
	}

	public void Save(string saveData)
	{
		Debug.Log("Save DataLength : " + saveData.Length);

		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			StartCoroutine(MakeScreenshotAndSaveGameData(saveData));
		}
		else
		{
			Debug.Log("GooglePlayConnection.State : " + GooglePlayConnection.State);
		}
	}

	public void Load()
	{
		Debug.Log("Loading saved games..");
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			// Added per call and removed by the handler on its first result, so a single Load
			// receives one list callback.
			GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
			GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
		}
		else
		{
			Debug.Log("GooglePlayConnection.State : " + GooglePlayConnection.State);
		}
	}

	private void OnEnable()
	{
		//add google play events
		GooglePlayConnection.ActionPlayerConnected += this.OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += this.OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived += this.OnConnectionResult;


		// These stay subscribed while enabled, unlike the one-shot save and list handlers.
		GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
	}

	private void OnDisable()
	{
		//remove all event handlers
		GooglePlayConnection.ActionPlayerConnected -= this.OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected -= this.OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived -= this.OnConnectionResult;
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
	}

	void OnPlayerDisconnected()
	{
		Debug.Log("OnPlayerDisconnected");
	}

	void OnPlayerConnected()
	{
		Debug.Log("OnPlayerConnected");
	}

	void OnConnectionResult(GooglePlayConnectionResult result)
	{
		ActionLogin(result.IsSuccess);
		Debug.Log("ConnectionResul:  " + result.code.ToString());
	}

	void ActionGameSaveResult(GP_SpanshotLoadResult result)
	{
		// Unsubscribes first so the handler added for one save fires once.
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		Debug.Log("ActionGameSaveResult: " + result.Message);
	}

	void ActionGameSaveLoaded(GP_SpanshotLoadResult result)
	{
		if (result.IsSucceeded)
		{
			ActionGameLoadSuccess(result.Snapshot.stringData, result.Snapshot.meta.Description, result.Snapshot.meta.LastModifiedTimestamp);
		}
		else
		{
			ActionGameLoadFail();
		}
		Debug.Log("ActionGameSaveLoaded: " + result.Message);
	}

	void ActionAvailableGameSavesLoaded(GooglePlayResult res)
	{
		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;

		if (res.IsSucceeded) {
			if(GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count > 0) {
				// Only the first available save is loaded; its result returns through
				// ActionGameSaveLoaded.
				GP_SnapshotMeta meta = GooglePlaySavedGamesManager.Instance.AvailableGameSaves[0];
				GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(meta.Title);
			} else {
				ActionGameLoadEmpty();
			}
		} else {
			ActionGameLoadFail();
		}
	}

	void ActionConflict(GP_SnapshotConflict result)
	{
		Debug.Log( "Conflict Detected: " );
		GP_Snapshot mineSnapshot = result.Snapshot;
		GP_Snapshot serverSnapshot = result.ConflictingSnapshot;

		// The local copy wins unless the server's timestamp is strictly newer: local 500 and
		// server 700 resolve to the server copy, while 700 against 700 keeps the local one.
		GP_Snapshot resoluton = mineSnapshot;

		if(mineSnapshot.meta.LastModifiedTimestamp < serverSnapshot.meta.LastModifiedTimestamp) {
			resoluton = serverSnapshot;
		}
		result.Resolve(resoluton);
	}

	private IEnumerator MakeScreenshotAndSaveGameData(string saveData) {
		// The snapshot is created only after the current frame has finished rendering.
		yield return new WaitForEndOfFrame();

		DateTime currentDate = DateTime.Now;
		// A month-first date with an unpadded 24-hour hour is passed as the text beside the fixed
		// save name, and Ticks gives the time in 100-nanosecond units.
		String dateTime = currentDate.ToString("MM/dd/yyyy H:mm:ss");

		long currentTime = DateTime.Now.Ticks;

		GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
		GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(DATA_NAME, dateTime, TextureIcon, saveData, currentTime);
	}
}
