// Stands in for NGUI's Localization: the current language and the texts of each key, from the CSV key table Resources/Localization.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// The table's first row is "KEY,<language 1>,<language 2>...", then one row per key; a field may be
// quoted ("a, b" with "" for a quote) and "\n" in a text is a new line.
public static class Localization
{
    static string s_source;
    static string[] s_languages = new string[0];
    static readonly Dictionary<string, string[]> s_texts = new Dictionary<string, string[]>();
    static string s_language;

    // Setting it switches to that column of the table and makes every UILocalize show its text again.
    public static string language
    {
        get
        {
            Load();
            if (s_language == null && s_languages.Length > 0) s_language = s_languages[0];
            return s_language;
        }
        set
        {
            Load();
            if (System.Array.IndexOf(s_languages, value) < 0) { Debug.LogWarning("Localization: no language " + value); return; }
            s_language = value;
            foreach (UILocalize loc in Object.FindObjectsOfType<UILocalize>()) loc.OnLocalize();
        }
    }

    // The key's text in the current language, or the key itself when the table has none.
    public static string Get(string key)
    {
        if (string.IsNullOrEmpty(key)) return key;
        int col = System.Array.IndexOf(s_languages, language);
        if (col >= 0 && s_texts.TryGetValue(key, out string[] row) && col < row.Length) return row[col];
        return key;
    }

    static void Load()
    {
        var asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
        string text = asset == null ? "" : asset.text;
        if (text == s_source) return;
        s_source = text;
        s_texts.Clear();
        s_languages = new string[0];
        bool first = true;
        foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
        {
            if (line.Trim().Length == 0) continue;
            List<string> fields = Fields(line);
            string key = fields[0];
            fields.RemoveAt(0);
            if (first) { s_languages = fields.ToArray(); first = false; }
            else s_texts[key] = fields.ToArray();
        }
        if (s_language != null && System.Array.IndexOf(s_languages, s_language) < 0) s_language = null;
    }

    static List<string> Fields(string line)
    {
        var fields = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
                else if (c == '"') quoted = false;
                else sb.Append(c);
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { fields.Add(sb.ToString().Replace("\\n", "\n")); sb.Clear(); }
            else sb.Append(c);
        }
        fields.Add(sb.ToString().Replace("\\n", "\n"));
        return fields;
    }
}
