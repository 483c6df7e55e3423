// Stand-in for NGUI's Localization: texts by key and language from the CSV TextAsset "Localization" (KEY,EN,KR,TW).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] languages;
	static Dictionary<string, List<string>> texts;
	static string current;

	static Localization() { Runtime.OnReset += () => { texts = null; languages = null; current = null; }; }

	public static string language
	{
		get { Load(); return current ?? (languages.Length > 0 ? languages[0] : null); }
		set { current = value; }
	}

	/// <summary>
	/// warnIfMissing is ignored, so a missing key is never reported, while NGUI can log a warning
	/// for it.
	/// </summary>
	public static string Get(string key, bool warnIfMissing = false)
	{
		int col = System.Array.IndexOf(Load(), language) + 1;
		return col > 0 && texts.TryGetValue(key, out List<string> row) && col < row.Count ? row[col] : key;
	}

	static string[] Load()
	{
		if (texts != null) return languages;
		texts = new Dictionary<string, List<string>>();
		List<List<string>> rows = Parse((Resources.Load("Localization") as TextAsset)?.text ?? "");
		languages = rows.Count > 0 ? rows[0].GetRange(1, rows[0].Count - 1).ToArray() : new string[0];
		for (int i = 1; i < rows.Count; i++)
			if (rows[i][0].Length > 0) texts[rows[i][0]] = rows[i];
		return languages;
	}

	// CSV rows: fields split by commas, "quoted" fields may hold commas, line breaks and "" for a quote; \n is a line break.
	static List<List<string>> Parse(string s)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var f = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= s.Length; i++)
		{
			char c = i < s.Length ? s[i] : '\n';
			if (quoted)
			{
				if (c != '"') f.Append(c);
				else if (i + 1 < s.Length && s[i + 1] == '"') { f.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',' || c == '\n')
			{
				row.Add(f.ToString().Replace("\\n", "\n"));
				f.Clear();
				if (c == ',') continue;
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			}
			else if (c != '\r') f.Append(c);
		}
		return rows;
	}
}
