// Shared by the tests: the stand-in servers once, and a fresh game in its own save folder per test.
using System;
using System.IO;
using System.Linq;
using Host;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected static readonly StandInServers Servers;
	protected readonly string Save = Directory.CreateTempSubdirectory("game").FullName;
	readonly StringWriter output = new StringWriter();

	static GameTest()
	{
		Servers = StandInServers.Start();
		Proxy("http://127.0.0.1:" + Servers.Port);
	}

	protected static void Proxy(string address)
	{
		Environment.SetEnvironmentVariable("HTTP_PROXY", address);
		Environment.SetEnvironmentVariable("HTTPS_PROXY", address);
	}

	protected GameTest()
	{
		Runtime.Out = output;
		Application.persistentDataPath = Save;
	}

	public void Dispose()
	{
		Runtime.Reset();
		Runtime.Out = Console.Out;
		Proxy("http://127.0.0.1:" + Servers.Port);
		Directory.Delete(Save, true);
	}

	protected string Printed => output.ToString();

	protected void Start(string lang = "EN", bool offline = false, string storeVersion = null) =>
		Game.Start(new GameSettings { Language = lang, SaveDir = Save, Offline = offline, StoreVersion = storeVersion });

	protected static void Do(params string[] lines)
	{
		foreach (string line in lines)
			Game.Do(line);
	}

	// The active object of that name (the newest when several are), or null.
	protected static GameObject Find(string name) =>
		UnityEngine.Object.FindObjectsOfType<Transform>().LastOrDefault(t => t.name == name && t.gameObject.activeInHierarchy)?.gameObject;

	protected static string Label(string name) => Find(name)?.GetComponent<UILabel>().text;

	protected static bool Playing(string obj, string clip) => Find(obj).GetComponent<Animation>().IsPlaying(clip);

	protected static bool Loaded(string scene) => UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).isLoaded;

	// A column of the saved outfit in GameData.db.
	protected string Outfit(string key, string column) => Query($"SELECT \"{column}\" FROM CharData WHERE Key = '{key}'");

	protected string Query(string sql)
	{
		using var db = new SqliteConnection($"Data Source={Save}/GameData.db;Pooling=false");
		db.Open();
		var command = db.CreateCommand();
		command.CommandText = sql;
		return command.ExecuteScalar()?.ToString();
	}

	// A first run through boot, permission, download and names, ending on the character choice.
	protected void ToGameScene(string lang = "EN")
	{
		Start(lang);
		Do("wait 3", "click btn_touch", "click btn_start", "wait 1", "click btn_start", "click btn_iden", "wait 3",
			"type Label_firstName Mina", "type Label_SecondName Park", "click btn_iden", "wait 2");
	}

	// On to dressing the character of that card.
	protected void ToDressing(string card, string lang = "EN")
	{
		ToGameScene(lang);
		Do("click " + card, "wait 1", "click btn_decorateStart", "wait 2");
	}
}
