// Replacement for the NGUI plug-in: Localization (the strings table in Resources "Localization", CSV) and UILocalize.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] languages;
	static Dictionary<string, string[]> table;
	static int column;

	static void Load()
	{
		if (table != null) return;
		table = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		List<string[]> rows = asset ? Csv(asset.text) : new List<string[]>();
		languages = rows.Count > 0 ? rows[0][1..] : new string[0];
		for (int i = 1; i < rows.Count; i++) table[rows[i][0]] = rows[i];
	}

	// First line "KEY,<language>,...", then one key a line; quoted values may hold commas and "" for a quote; \n is a line break.
	static List<string[]> Csv(string s)
	{
		List<string[]> rows = new List<string[]>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= s.Length; i++)
		{
			char ch = i < s.Length ? s[i] : '\n';
			if (quoted)
			{
				if (ch != '"') cell.Append(ch);
				else if (i + 1 < s.Length && s[i + 1] == '"') cell.Append(s[++i]);
				else quoted = false;
			}
			else if (ch == '"') quoted = true;
			else if (ch == ',' || ch == '\n')
			{
				row.Add(cell.ToString().Replace("\\n", "\n"));
				cell.Clear();
				if (ch != '\n') continue;
				if (row[0] != "") rows.Add(row.ToArray());
				row.Clear();
			}
			else if (ch != '\r') cell.Append(ch);
		}
		return rows;
	}

	// One of the file's columns; another name is ignored. Setting it refreshes the active UILocalize labels.
	public static string language
	{
		get
		{
			Load();
			return column < languages.Length ? languages[column] : null;
		}
		set
		{
			Load();
			int i = Array.IndexOf(languages, value);
			if (i < 0 || i == column) return;
			column = i;
			UILocalize.RefreshAll();
		}
	}

	// The key's string in the current language; an unknown key comes back as itself.
	public static string Get(string key)
	{
		Load();
		string[] row;
		return key != null && table.TryGetValue(key, out row) && column + 1 < row.Length ? row[column + 1] : key;
	}
}

public class UILocalize : MonoBehaviour
{
	static readonly List<UILocalize> active = new List<UILocalize>();
	[SerializeField] string mKey;

	public string key
	{
		get { return mKey; }
		set
		{
			mKey = value;
			Localize();
		}
	}

	void OnEnable()
	{
		active.Add(this);
		Localize();
	}

	void OnDisable()
	{
		active.Remove(this);
	}

	internal static void RefreshAll()
	{
		foreach (UILocalize l in active.ToArray()) if (l) l.Localize();
	}

	void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label && !string.IsNullOrEmpty(mKey)) label.text = Localization.Get(mKey);
	}
}
