/*
 * Keeps a SQLite connection to GameData.db in the persistent data folder, reading and writing
 * per-character outfit rows (CharData) and named album snapshots (AlbumData). Init must run first.
 * It copies the database out of the Android package only when no copy exists, so rows written
 * later survive relaunches, then opens the connection. GetCharacterData creates a default row on
 * first access. AlbumDataSave copies the current row plus the saved background into a new album
 * entry.
 */
using System.Linq;
using System.IO;
using System.IO.Compression;
using SqlCipher4Unity3D;
using UnityEngine;
using Day7SDK;

public class GameDBDataManager : Day7SDK.Singleton<GameDBDataManager>
{
    private SQLiteConnection DBConnection;
    private string FileName = "GameData.db";

    private bool IsTransaction { get; set; }
    private string FilePath { get { return string.Format("{0}/{1}", Application.persistentDataPath, FileName); } }

    public void Init()
    {
        // db파일 복사
        string dbPath = FilePath;
        // Copies only when the file is missing, because this database receives inserts and updates
        // that must persist.
        if (!System.IO.File.Exists(dbPath))
        {
            var loadDb = new WWW("jar:file://" + Application.dataPath + "!/assets/" + FileName);
            // Blocks the calling thread until the WWW read of the packaged file completes.
            while (!loadDb.isDone) { }

            System.IO.File.WriteAllBytes(dbPath, loadDb.bytes);
        }

        DBConnection = new SQLiteConnection(dbPath, null, false);
    }

    #region Base
    int UpdateData(object data)
    {
        return DBConnection.Update(data);
    }

    int InsertData(object data)
    {
        return DBConnection.Insert(data);
    }

    int DeleteData(object data)
    {
        return DBConnection.Delete(data);
    }

    /// <summary>
    /// Returns the first row whose Key matches. If there is none, it inserts and returns a new row
    /// with only Key set and Base "true", so later calls find it.
    /// </summary>
    public CharData GetCharacterData(string key)
    {
        var chracter = DBConnection.CreateCommand("SELECT * FROM CharData WHERE Key = ?", key).ExecuteDeferredQuery<CharData>().FirstOrDefault();

        if (chracter == null)
        {
            CharData charData = new CharData();

            charData.Key = key;

            charData.Base = "true";

            InsertData(charData);

            return charData;
        }

        return chracter;
    }

    /// <summary>
    /// Writes all fields of charData back to the row matched by the table's primary key.
    /// </summary>
    public void DataUpdate(CharData charData)
    {
        UpdateData(charData);
    }

    /// <summary>
    /// Loads the first album row with this Name and copies every outfit field and BG into a new
    /// CharData, so callers get the snapshot in the same shape as a live character row.
    /// </summary>
    public CharData GetAlbumData(string name)
    {
        var chracter = DBConnection.CreateCommand("SELECT * FROM AlbumData WHERE Name = ?", name).ExecuteDeferredQuery<AlbumData>().FirstOrDefault();
        CharData charData = new CharData();

        charData.Key = chracter.Key;

        charData.Base = chracter.Base;
        charData.Body = chracter.Body;
        charData.Hair = chracter.Hair;
        charData.HairBack = chracter.HairBack;
        charData.Face = chracter.Face;
        charData.Eyebrow = chracter.Eyebrow;
        charData.Acc1 = chracter.Acc1;
        charData.Acc2 = chracter.Acc2;
        charData.Acc3 = chracter.Acc3;
        charData.Acc4 = chracter.Acc4;
        charData.Outer = chracter.Outer;
        charData.OuterBack = chracter.OuterBack;
        charData.Top = chracter.Top;
        charData.Bottom = chracter.Bottom;
        charData.Set = chracter.Set;
        charData.Sub1 = chracter.Sub1;
        charData.Sub2 = chracter.Sub2;
        charData.Sub3 = chracter.Sub3;
        charData.Sub4 = chracter.Sub4;

        charData.BG = chracter.BG;

        return charData;
    }

    /// <summary>
    /// Snapshots the character's current row into a new AlbumData called name, creating a default
    /// row first if none exists. BG comes from the BG_&lt;key&gt; preference, defaulting to bg_1.
    /// </summary>
    public void AlbumDataSave(string name, string key)
    {
        CharData charData = GetCharacterData(key);

        AlbumData albumData = new AlbumData();
        albumData.Name = name;
        albumData.Key = key;

        albumData.Base = charData.Base;
        albumData.Body = charData.Body;
        albumData.Hair = charData.Hair;
        albumData.HairBack = charData.HairBack;
        albumData.Face = charData.Face;
        albumData.Eyebrow = charData.Eyebrow;
        albumData.Acc1 = charData.Acc1;
        albumData.Acc2 = charData.Acc2;
        albumData.Acc3 = charData.Acc3;
        albumData.Acc4 = charData.Acc4;
        albumData.Outer = charData.Outer;
        albumData.OuterBack = charData.OuterBack;
        albumData.Top = charData.Top;
        albumData.Bottom = charData.Bottom;
        albumData.Set = charData.Set;
        albumData.Sub1 = charData.Sub1;
        albumData.Sub2 = charData.Sub2;
        albumData.Sub3 = charData.Sub3;
        albumData.Sub4 = charData.Sub4;

        albumData.BG = Prefs.GetString(string.Format("BG_{0}", key), "bg_1");

        InsertData(albumData);
    }


    /// <summary>
    /// Deletes the first album row with this Name and does nothing when none matches.
    /// </summary>
    public void AlbumDeleteData(string name)
    {
        AlbumData albumData = DBConnection.CreateCommand("SELECT * FROM AlbumData WHERE Name = ?", name).ExecuteDeferredQuery<AlbumData>().FirstOrDefault();

        if (albumData != null)
        {
            DeleteData(albumData);
        }
    }

    public void AlbumDeleteData(AlbumData albumData)
    {
        DeleteData(albumData);
    }
    #endregion
}
