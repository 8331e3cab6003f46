// Part of the small working replacement for the NGUI UI kit: localization (language file and localized labels).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Texts of the current language, read from a Resources text file of `key = value` lines.</summary>
public class Localization
{
    static Localization mInstance;

    public static Localization instance
    {
        get
        {
            if (mInstance == null) mInstance = new Localization();
            return mInstance;
        }
    }

    string mLanguage;
    Dictionary<string, string> mDictionary = new Dictionary<string, string>();

    /// <summary>Resources path of the language file (e.g. English/Language/English); setting it loads the file.</summary>
    public string currentLanguage
    {
        get { return mLanguage; }
        set
        {
            mLanguage = value;
            mDictionary.Clear();
            TextAsset asset = string.IsNullOrEmpty(value) ? null : Resources.Load(value) as TextAsset;
            if (asset == null) return;
            foreach (string raw in asset.text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                int eq = line.IndexOf('=');
                if (eq <= 0 || line.StartsWith("//")) continue;
                string key = line.Substring(0, eq).Trim();
                string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
                mDictionary[key] = val;
            }
        }
    }

    /// <summary>The text of key in the current language, or the key itself where there is none.</summary>
    public string Get(string key)
    {
        string val;
        return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
    }
}

/// <summary>Sets the label on its object to the localized text of key (at first, the label's text) whenever it is enabled.</summary>
public class UILocalize : MonoBehaviour
{
    public string key;

    void OnEnable()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null) return;
        if (string.IsNullOrEmpty(key)) key = label.text;
        if (!string.IsNullOrEmpty(key)) label.text = Localization.instance.Get(key);
    }
}
