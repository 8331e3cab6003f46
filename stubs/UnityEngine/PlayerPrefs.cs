// Part of the plain stand-in for the Unity engine: PlayerPrefs, kept in the file PlayerPrefs.txt in Application.persistentDataPath.
namespace UnityEngine
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>Keys and values as Unity keeps them; each change is written at once (one "type TAB key TAB value" line per key, escaped).</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, KeyValuePair<char, string>> prefs = new Dictionary<string, KeyValuePair<char, string>>();
        static string loadedFrom;
        static readonly object gate = new object();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static void Load()
        {
            string path = FilePath;
            if (path == loadedFrom) return;
            loadedFrom = path;
            prefs.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] p = line.Split('\t');
                if (p.Length == 3 && p[0].Length == 1) prefs[Unescape(p[1])] = new KeyValuePair<char, string>(p[0][0], Unescape(p[2]));
            }
        }
        public static void Save()
        {
            lock (gate)
            {
                Load();
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, KeyValuePair<char, string>> kv in prefs)
                    sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
                File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static void Set(string key, char type, string value) { lock (gate) { Load(); prefs[key] = new KeyValuePair<char, string>(type, value); } Save(); }
        static bool TryGet(string key, char type, out string value)
        {
            lock (gate)
            {
                Load();
                value = null;
                if (key == null || !prefs.TryGetValue(key, out KeyValuePair<char, string> v) || v.Key != type) return false;
                value = v.Value; return true;
            }
        }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return TryGet(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return TryGet(key, 's', out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { lock (gate) { Load(); return key != null && prefs.ContainsKey(key); } }
        public static void DeleteKey(string key) { bool had; lock (gate) { Load(); had = key != null && prefs.Remove(key); } if (had) Save(); }
        public static void DeleteAll() { lock (gate) { Load(); prefs.Clear(); } Save(); }
    }
}
