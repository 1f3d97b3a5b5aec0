// Stand-in for the Unity engine: Resources with a plain text prefab format, PlayerPrefs on a JSON file, JsonUtility.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary> Loads from the Resources folder beside the running assembly; a missing file gives null. </summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Folder, path);
            if (typeof(T) == typeof(TextAsset))
            {
                // Only a .txt file becomes a TextAsset here; Unity also loads other text
                // extensions such as .json, .xml, .csv or .bytes as TextAsset.
                return File.Exists(file + ".txt") ? new TextAsset { name = path, text = File.ReadAllText(file + ".txt") } as T : null;
            }
            if (!_prefabs.TryGetValue(path, out GameObject prefab) && File.Exists(file + ".prefab"))
            {
                prefab = _prefabs[path] = Prefab.Parse(File.ReadAllLines(file + ".prefab"));
            }
            return prefab as T;
        }
    }

    /// <summary>
    /// Prefab format, one object a line, two spaces a level: <c>Name: Type, Type{member=value; member=value}</c>;
    /// a leading '-' makes the object inactive.
    /// </summary>
    internal static class Prefab
    {
        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        public static GameObject Parse(string[] lines)
        {
            GameObject root = null;
            List<GameObject> levels = new List<GameObject>();
            foreach (string line in lines.Where(l => l.Trim().Length > 0))
            {
                int level = (line.Length - line.TrimStart().Length) / 2;
                string text = line.Trim();
                bool inactive = text.StartsWith("-");
                int colon = text.IndexOf(':');
                string name = (colon < 0 ? text : text.Substring(0, colon)).TrimStart('-').Trim();
                List<(string type, string members)> parts = Split(colon < 0 ? string.Empty : text.Substring(colon + 1));
                GameObject go = new GameObject(name, true, parts.Any(p => p.type == "RectTransform"));
                go.SetActive(!inactive);
                foreach ((string typeName, string members) in parts)
                {
                    object target = typeName == "Transform" || typeName == "RectTransform" ? go.transform
                        : go.AddComponent(Find(typeName));
                    foreach (string pair in members.Split(';').Where(p => p.Contains('=')))
                    {
                        string key = pair.Substring(0, pair.IndexOf('=')).Trim();
                        string value = pair.Substring(pair.IndexOf('=') + 1).Trim();
                        SetMember(target, key, value);
                        (target as Component)?.PrefabValues.Add(new KeyValuePair<string, string>(key, value));
                    }
                }
                levels.RemoveRange(Math.Min(level, levels.Count), levels.Count - Math.Min(level, levels.Count));
                go.transform.SetParentSilently(levels.Count > 0 ? levels[levels.Count - 1].transform : null);
                levels.Add(go);
                root ??= go;
            }
            return root;
        }

        static List<(string, string)> Split(string text)
        {
            List<(string, string)> parts = new List<(string, string)>();
            int depth = 0, start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : ',';
                depth += c == '{' ? 1 : c == '}' ? -1 : 0;
                if (c == ',' && depth == 0)
                {
                    string part = text.Substring(start, i - start).Trim();
                    int brace = part.IndexOf('{');
                    if (part.Length > 0)
                    {
                        parts.Add(brace < 0 ? (part, string.Empty) : (part.Substring(0, brace).Trim(), part.Substring(brace + 1, part.Length - brace - 2)));
                    }
                    start = i + 1;
                }
            }
            return parts;
        }

        /// <summary> A type by full or short name across the loaded assemblies. </summary>
        static Type Find(string name)
        {
            if (!_types.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name))
                    ?? throw new ArgumentException("Unknown component type in prefab: " + name);
                _types[name] = type;
            }
            return type;
        }

        public static void SetMember(object target, string member, string value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(member, flags | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType));
                    return;
                }
                FieldInfo f = t.GetField(member, flags | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType));
                    return;
                }
            }
            throw new ArgumentException($"No member {member} on {target.GetType().Name}");
        }

        static object Convert(string value, Type type)
        {
            if (type == typeof(string) || type == typeof(bool))
            {
                return type == typeof(string) ? value : value == "true";
            }
            float[] n = value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return type == typeof(Vector3) ? new Vector3(n[0], n[1], n[2])
                : type == typeof(Vector2) ? new Vector2(n[0], n[1])
                : System.Convert.ChangeType(n[0], type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary> Written through to one JSON file in Application.persistentDataPath. </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static string _file;
        static Store _store;

        static Store Data
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != _file)
                {
                    _file = file;
                    // The store follows Application.persistentDataPath, so a new path reads or
                    // starts a separate file; Unity keeps PlayerPrefs under the company and
                    // product names instead.
                    _store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return _store;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, JsonSerializer.Serialize(_store));
        }

        public static string GetString(string key) => GetString(key, string.Empty);
        public static string GetString(string key, string defaultValue) => Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Data.Strings[key] = value;
            // Each set writes the whole file at once; Unity keeps changes in memory until Save or
            // a normal quit.
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Data.Ints[key] = value;
            Save();
        }
    }

    /// <summary> Public fields of [Serializable] classes. </summary>
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also writes and reads public properties and needs no [Serializable].
        /// Unity's JsonUtility takes only fields, public or marked [SerializeField], and skips
        /// properties.
        /// </summary>
        static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), _options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, _options);
    }
}
