/*
 * Reads item rows by category from GameInfo.db, which holds one Info_<name> table per name. Init
 * must run before GetItemData. Every call deletes any copy in the persistent folder, recopies the
 * packaged file and opens the connection.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using SqlCipher4Unity3D;
using UnityEngine;
using Day7SDK;

public class GameDBInfoManager : Day7SDK.Singleton<GameDBInfoManager>
{
    private SQLiteConnection DBConnection;
    private string FileName = "GameInfo.db";

    public void Init()
    {
        // db파일 복사
        string dbPath = string.Format("{0}/{1}", Application.persistentDataPath, FileName);
        if (System.IO.File.Exists(dbPath))
        {
            System.IO.File.Delete(dbPath);
        }

        var loadDb = new WWW("jar:file://" + Application.dataPath + "!/assets/" + FileName);
        while (!loadDb.isDone) { }

        System.IO.File.WriteAllBytes(dbPath, loadDb.bytes);

        DBConnection = new SQLiteConnection(dbPath, null, false);
    }

    public List<ItemData> GetItemData(string name, string catagory)
    {
        string tableName = string.Format("Info_{0}", name);

        // A table name cannot be bound as a parameter, so it is quoted with any embedded double
        // quotes doubled; for example, name A gives "Info_A". Only the category is bound.
        string query = string.Format("SELECT * FROM \"{0}\" WHERE Category = ?", tableName.Replace("\"", "\"\""));

        return DBConnection.CreateCommand(query, catagory).ExecuteQuery<ItemData>();
    }
}
