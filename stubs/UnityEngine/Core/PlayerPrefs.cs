// Stand-in for UnityEngine's PlayerPrefs (plain, in-process): int, float and string values by key, kept in one file so
// choices made in one run are there in the next, as on a phone. The file is $FLIGHTSIM_PREFS, by default
// ~/.flightsim/prefs.txt; it is read on first use and rewritten on every Set (and Save), so a crash keeps them.
// A line is "type<TAB>key<TAB>value" (type i, f or s; tab, newline and backslash escaped).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_Path;

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) Load();
                return s_Values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static void Save() { Write(); }

        /// <summary>For the host: the stored int, float or string, or null when the key is absent.</summary>
        public static object GetValue(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) ? v : null;
        }

        /// <summary>As Unity's DeleteAll: forgets every key and deletes the file; the next use reads $FLIGHTSIM_PREFS again.</summary>
        public static void DeleteAll()
        {
            string path = s_Path ?? FilePath();
            if (File.Exists(path)) File.Delete(path);
            s_Values = null;
            s_Path = null;
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            Values[key] = value;
            Write();
        }

        static string FilePath()
        {
            string p = Environment.GetEnvironmentVariable("FLIGHTSIM_PREFS");
            if (!string.IsNullOrEmpty(p)) return p;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".flightsim", "prefs.txt");
        }

        static void Load()
        {
            s_Path = FilePath();
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(s_Path)) return;
            foreach (string line in File.ReadAllLines(s_Path, Encoding.UTF8))
            {
                string[] f = line.Split('\t');
                if (f.Length != 3) continue;
                string key = Unescape(f[1]), text = Unescape(f[2]);
                int i;
                float x;
                if (f[0] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) s_Values[key] = i;
                else if (f[0] == "f" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) s_Values[key] = x;
                else if (f[0] == "s") s_Values[key] = text;
            }
        }

        static void Write()
        {
            Dictionary<string, object> values = Values;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string text = kv.Value is float x ? x.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(s_Path));
            Directory.CreateDirectory(dir);
            string tmp = s_Path + ".tmp";
            File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
            File.Move(tmp, s_Path, true);
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
                char n = s[++i];
                sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
            }
            return sb.ToString();
        }
    }
}
