// Stand-in for NGUI's Localization (the text of each key in each language) and UILocalize (puts the
// text of its key on the label or sprite of its object and follows language changes).
// The dictionaries come from Localization.Set and from the NGUI "Localization" text asset
// (CSV: KEY,<language>,<language>...) when the game's Resources hold one.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    public delegate void OnLocalizeNotification();

    /// <summary>Raised after the language changes.</summary>
    public static OnLocalizeNotification onLocalize;

    static readonly Dictionary<string, Dictionary<string, string>> s_languages = new Dictionary<string, Dictionary<string, string>>();
    static readonly List<string> s_known = new List<string>();
    static string s_language;
    static bool s_loaded;

    public static string language
    {
        get
        {
            if (string.IsNullOrEmpty(s_language))
            {
                Load();
                s_language = PlayerPrefs.GetString("Language", s_known.Count > 0 ? s_known[0] : "");
            }
            return s_language;
        }
        set
        {
            if (s_language == value) return;
            s_language = value;
            PlayerPrefs.SetString("Language", value);
            if (onLocalize != null) onLocalize();
        }
    }

    public static void Set(string language, string key, string value)
    {
        Dict(language)[key] = value;
    }

    /// <summary>The text of key in the current language; the key itself when there is none.</summary>
    public static string Get(string key, bool warnIfMissing = true)
    {
        return Lookup(language, key, warnIfMissing);
    }

    /// <summary>The Korean ("Kr") text of key, whatever the current language.</summary>
    public static string Kr(string key, bool warnIfMissing = true)
    {
        return Lookup("Kr", key, warnIfMissing);
    }

    public static bool Exists(string key)
    {
        if (string.IsNullOrEmpty(key)) return false;
        Load();
        foreach (var dict in s_languages.Values)
            if (dict.ContainsKey(key)) return true;
        return false;
    }

    static string Lookup(string lang, string key, bool warnIfMissing)
    {
        if (string.IsNullOrEmpty(key)) return null;
        Load();
        string value;
        if (lang != null && s_languages.TryGetValue(lang, out var dict) && dict.TryGetValue(key, out value)) return value;
        if (warnIfMissing) Debug.LogWarning("Localization key not found: '" + key + "' for language " + lang);
        return key;
    }

    static Dictionary<string, string> Dict(string lang)
    {
        if (!s_languages.TryGetValue(lang, out var dict))
        {
            dict = new Dictionary<string, string>();
            s_languages[lang] = dict;
            s_known.Add(lang);
        }
        return dict;
    }

    /// <summary>Reads the "Localization" CSV asset once, if there is one: a header row of languages, then a row per key.</summary>
    static void Load()
    {
        if (s_loaded) return;
        s_loaded = true;
        var asset = Resources.Load<TextAsset>("Localization");
        if (asset == null) return;
        string[] header = null;
        foreach (var line in asset.text.Replace("\r\n", "\n").Split('\n'))
        {
            if (line.Length == 0) continue;
            var cells = SplitCsv(line);
            if (header == null)
            {
                header = cells.ToArray();
                continue;
            }
            for (int i = 1; i < header.Length && i < cells.Count; i++)
            {
                var dict = Dict(header[i]);
                if (!dict.ContainsKey(cells[0])) dict[cells[0]] = cells[i].Replace("\\n", "\n");
            }
        }
    }

    static List<string> SplitCsv(string line)
    {
        var cells = new List<string>();
        var sb = new System.Text.StringBuilder();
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
            else if (c == ',') { cells.Add(sb.ToString()); sb.Length = 0; }
            else sb.Append(c);
        }
        cells.Add(sb.ToString());
        return cells;
    }
}

public class UILocalize : MonoBehaviour
{
    public string key;

    /// <summary>Shows text on the object's label, or as the sprite name of its sprite.</summary>
    public string value
    {
        set
        {
            if (string.IsNullOrEmpty(value)) return;
            var label = GetComponent<UILabel>();
            if (label != null)
            {
                label.text = value;
                return;
            }
            var sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    protected void OnEnable()
    {
        Localization.onLocalize += OnLocalize;
        OnLocalize();
    }

    protected void OnDisable()
    {
        Localization.onLocalize -= OnLocalize;
    }

    protected void OnLocalize()
    {
        if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
    }
}
