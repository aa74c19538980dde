// Stands in for Unity's Resources folder and its assets: Resources.Load reads Resources/<path>.* under
// EngineHost.ResourcesRoot as a TextAsset, a GameObject built from a prefab description (format: see class Prefab
// below, and the README), or a placeholder AudioClip / RuntimeAnimatorController. Also JsonUtility.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes) { this.bytes = bytes; }
        public byte[] bytes { get; }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
    }

    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }
    public class Sprite : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void Drop()
        {
            foreach (Object o in cache.Values)
            {
                o.destroyed = true;
                if (o is GameObject go) foreach (GameObject g in Life.Tree(go)) g.destroyed = true;
            }
            cache.Clear();
        }

        /// <summary>
        /// Without a type the file is always read as a TextAsset, even when it holds a prefab
        /// description, unlike Unity, which returns the first asset found at the path whatever its
        /// type.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.Name + ":" + path;
            if (cache.TryGetValue(key, out Object o) && o != null) return o;
            string file = FindFile(path);
            if (file == null) return null;
            string name = Path.GetFileName(path);
            if (systemTypeInstance == typeof(GameObject)) o = Prefab.Load(file, name);
            else if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset)) o = new TextAsset(File.ReadAllBytes(file));
            else if (typeof(Object).IsAssignableFrom(systemTypeInstance) && !typeof(Component).IsAssignableFrom(systemTypeInstance))
                o = (Object)Activator.CreateInstance(systemTypeInstance, true);
            // A Component type, or one not derived from Object, leaves o null, so Load<T> for a
            // component gives null in this stub, unlike Unity, which returns that component from
            // the prefab's root object; other Object types such as AudioClip get an empty instance
            // with none of the file's contents.
            if (o == null) return null;
            o.name = name;
            return cache[key] = o;
        }

        /// <summary>
        /// Does nothing and returns void in this stub, unlike Unity, where it returns an
        /// AsyncOperation and frees assets no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static string FindFile(string path)
        {
            if (EngineHost.ResourcesRoot == null)
                for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null && EngineHost.ResourcesRoot == null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "Resources"))) EngineHost.ResourcesRoot = Path.Combine(dir.FullName, "Resources");
            if (EngineHost.ResourcesRoot == null) return null;
            string folder = Path.Combine(EngineHost.ResourcesRoot, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(folder)) return null;
            return Directory.GetFiles(folder).Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }
    }

    // Finds a type by simple or namespace-qualified name in the assemblies loaded beside the stand-in (its load context).
    static class Types
    {
        static readonly Dictionary<string, Type> found = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            if (found.TryGetValue(name, out Type type)) return type;
            var all = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Types).Assembly).Assemblies.SelectMany(a =>
            {
                try { return a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
            }).Where(t => t.FullName == name || t.Name == name).ToList();
            type = all.FirstOrDefault(t => t.FullName == name) ?? all.FirstOrDefault(t => t.Namespace == null)
                ?? all.FirstOrDefault(t => t.Namespace == "UnityEngine") ?? all.FirstOrDefault();
            return found[name] = type;
        }
    }

    // One object per line: "PATH  Component  Component(field=value;...)", fields separated by two or more spaces or a tab
    // (a single space when no path holds one). A leading ! makes the object inactive; a leading + makes a further
    // sibling of the same name, which the path names from then on.
    static class Prefab
    {
        internal static GameObject Load(string file, string name)
        {
            var made = new Dictionary<string, GameObject>();
            int number = 0;
            foreach (string raw in File.ReadAllLines(file))
            {
                number++;
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                string where = file + ":" + number + ": ";
                List<string> fields = Fields(line);
                string path = fields[0].TrimStart('!', '+');
                if (fields[0].Contains('+') || !made.TryGetValue(path, out GameObject go))
                {
                    int cut = path.LastIndexOf('/');
                    string parentPath = cut < 0 ? "." : path.Substring(0, cut);
                    if (path != "." && !made.ContainsKey(parentPath)) { Debug.LogError(where + "no parent " + parentPath); continue; }
                    go = new GameObject(path == "." ? name : path.Substring(cut + 1), true);
                    if (path != ".") go.transform.SetParent(made[parentPath].transform, false);
                    made[path] = go;
                }
                if (fields[0].StartsWith("!")) go.SetActive(false);
                foreach (string spec in fields.Skip(1)) AddComponent(go, spec, where);
            }
            if (!made.ContainsKey(".")) Debug.LogError(file + ": no root line \".\"");
            return made.TryGetValue(".", out GameObject root) ? root : null;
        }

        static List<string> Fields(string line)
        {
            bool wide = false;
            for (int i = 0; i + 1 < line.Length && !wide; i++)
                wide = Outside(line, i) && (line[i] == '\t' || (line[i] == ' ' && line[i + 1] == ' '));
            if (wide) return Split(line, c => c == ' ' || c == '\t', 2);
            // Single spaces: the path is the shortest run of words after which every word names a component.
            List<string> words = Split(line, c => c == ' ', 1);
            int first = 1;
            while (first < words.Count && !words.Skip(first).All(w => ComponentType(w.Split('(')[0]) != null)) first++;
            var fields = new List<string> { string.Join(" ", words.Take(first)) };
            fields.AddRange(words.Skip(first));
            return fields;
        }

        static bool Outside(string s, int at)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < at; i++)
            {
                if (s[i] == '"') quoted = !quoted;
                else if (!quoted && s[i] == '(') depth++;
                else if (!quoted && s[i] == ')') depth--;
            }
            return depth == 0 && !quoted;
        }

        // Splits at runs of separator characters at least minRun long, outside parentheses and quotes.
        static List<string> Split(string s, Func<char, bool> separator, int minRun)
        {
            var parts = new List<string>();
            int start = 0, i = 0;
            while (i < s.Length)
            {
                int run = 0;
                while (i + run < s.Length && separator(s[i + run])) run++;
                if (run > 0 && (run >= minRun || s.Substring(i, run).Contains('\t')) && Outside(s, i))
                {
                    parts.Add(s.Substring(start, i - start));
                    start = i + run;
                }
                i += Math.Max(run, 1);
            }
            parts.Add(s.Substring(start));
            return parts.Where(p => p.Length > 0).ToList();
        }

        static Type ComponentType(string name)
        {
            Type t = Types.Find(name);
            return t != null && typeof(Component).IsAssignableFrom(t) ? t : null;
        }

        static void AddComponent(GameObject go, string spec, string where)
        {
            int open = spec.IndexOf('(');
            string typeName = open < 0 ? spec : spec.Substring(0, open);
            Type type = ComponentType(typeName);
            if (type == null) { Debug.LogError(where + "unknown component " + typeName); return; }
            Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
            if (open < 0) return;
            string args = spec.Substring(open + 1, spec.LastIndexOf(')') - open - 1);
            foreach (string assignment in Split(args, ch => ch == ';', 1))
            {
                int eq = assignment.IndexOf('=');
                string member = assignment.Substring(0, eq).Trim(), text = assignment.Substring(eq + 1).Trim();
                if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"') text = text.Substring(1, text.Length - 2);
                try
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
                    if (type.GetField(member, flags) is FieldInfo f) f.SetValue(c, Parse(text, f.FieldType));
                    else if (type.GetProperty(member, flags) is PropertyInfo p) p.SetValue(c, Parse(text, p.PropertyType));
                    else Debug.LogError(where + typeName + " has no member " + member);
                }
                catch (Exception e) { Debug.LogError(where + typeName + "." + member + "=" + text + ": " + e.Message); }
            }
        }

        static object Parse(string text, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            float[] n = type == typeof(string) ? null : text.Split(',').Select(s => float.TryParse(s, NumberStyles.Float, inv, out float v) ? v : 0).ToArray();
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            return Convert.ChangeType(text, type, inv);
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions compact = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        /// <summary>
        /// Writes public properties as well as public fields and skips private [SerializeField]
        /// fields, unlike Unity's JsonUtility, which writes only serializable fields.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint = false) { return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, compact); }
    }
}
