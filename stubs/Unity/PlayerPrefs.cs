// Stand-in for Unity: PlayerPrefs, kept in a small text file (PlayerPrefs.path, settable) written by Save().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, object> data;

        public static string path
        {
            get => file ??= Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            set { file = value; data = null; }
        }

        // One line per key: type (i, f, s), key and value, tab separated and escaped.
        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (!File.Exists(path)) return data;
                foreach (var line in File.ReadAllLines(path))
                {
                    var p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                    data[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                        : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
                return data;
            }
        }

        public static void Save()
        {
            if (data == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, data.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        internal static void Reset() => data = null;

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
    }
}
