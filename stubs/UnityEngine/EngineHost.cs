// Stands in for the Unity player loop and its global services: the frame loop (EngineHost, stand-in only), Time,
// Input, Debug, Application, PlayerPrefs, GUILayout, Random and LayerMask.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string ResourcesRoot;
        public static string PrefsFile;
        public static bool QuitRequested;
        public static List<string> GuiLog = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<string> pressed = new List<string>();
        static readonly List<Action> later = new List<Action>();
        internal static int frame;
        internal static double time;
        internal const float DeltaTime = 1f / 30f;

        // In hierarchy order: each root (in creation order) followed by its descendants, depth first.
        public static IEnumerable<GameObject> AllObjects
        {
            get { return objects.Where(go => go.transform.parent == null).SelectMany(Life.Tree).ToArray(); }
        }

        public static void Later(Action a) { later.Add(a); }
        public static void MouseDown(float x, float y) { Input.mousePosition = new Vector3(x, y); Input.down = true; }
        public static void MouseMove(float x, float y) { Input.mousePosition = new Vector3(x, y); }
        public static void MouseUp(float x, float y) { Input.mousePosition = new Vector3(x, y); Input.up = true; }
        public static void KeyUp(KeyCode k) { Input.keysUp.Add(k); }
        public static void PressGuiButton(string text) { pressed.Add(text); }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear(); later.Clear();
            pressed.Clear(); GuiLog.Clear();
            frame = 0; time = 0; QuitRequested = false;
            Input.down = Input.up = false; Input.keysUp.Clear(); Input.mousePosition = Vector3.zero;
            PlayerPrefs.data = null;
            Resources.Drop();
        }

        static void KillPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] dying = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in dying) Life.Kill(o);
            }
        }

        public static void Step()
        {
            Action[] actions = later.ToArray();
            later.Clear();
            foreach (Action a in actions)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            for (int pass = 0; pass < 10; pass++)
            {
                MonoBehaviour[] fresh = behaviours.Where(b => !b.started && b.enabledState).ToArray();
                if (fresh.Length == 0) break;
                foreach (MonoBehaviour b in fresh)
                {
                    if (b.started || !b.enabledState || b.destroyed) continue;
                    b.started = true;
                    if (Life.Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
            }
            // FixedUpdate runs exactly once per frame, after Update and the coroutines; Unity runs
            // it before Update, zero or more times per frame by its fixed timestep.
            Each("Update");
            foreach (Coroutine co in coroutines.ToArray()) if (Life.Ready(co)) Life.Advance(co);
            Each("FixedUpdate");
            Each("LateUpdate");
            GuiLog.Clear();
            Each("OnGUI");
            pressed.Clear();
            // What Destroy marked is gone before the end of the frame, and again after its coroutines.
            KillPending();
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.wait is WaitForEndOfFrame && co.owner.gameObject.activeInHierarchy) Life.Advance(co);
            KillPending();
            Input.down = Input.up = false;
            Input.keysUp.Clear();
            frame++;
            // Time advances a fixed 1/30 s per frame whatever the wall clock does, so
            // realtimeSinceStartup is simulated too.
            time = frame * (double)DeltaTime;
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.enabledState && !b.destroyed) Life.Call(b, method);
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return EngineHost.DeltaTime; } }
        public static float realtimeSinceStartup { get { return (float)EngineHost.time; } }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static bool down, up;
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is ever reported; the other mouse buttons always give false here.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message, Object context = null) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        /// <summary>
        /// Only sets a flag the host can read; nothing stops running, unlike a Unity player, which
        /// exits.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    // Kept as a JSON object of strings in EngineHost.PrefsFile, read on first use and written on every change.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> data;
        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null)
                    data = EngineHost.PrefsFile != null && File.Exists(EngineHost.PrefsFile)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(EngineHost.PrefsFile))
                        : new Dictionary<string, string>();
                return data;
            }
        }
        public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out string v) ? v : defaultValue; }
        /// <summary>
        /// Writes the file at once; Unity keeps changes in memory until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static void Save()
        {
            if (EngineHost.PrefsFile == null) return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(EngineHost.PrefsFile));
            Directory.CreateDirectory(dir);
            File.WriteAllText(EngineHost.PrefsFile, JsonSerializer.Serialize(Data));
        }
    }

    // Draws nothing: records "label TEXT" / "button TEXT" in EngineHost.GuiLog; a button pressed through
    // EngineHost.PressGuiButton returns true once, in the next OnGUI.
    public static class GUILayout
    {
        public static void Label(string text) { EngineHost.GuiLog.Add("label " + text); }
        public static bool Button(string text)
        {
            EngineHost.GuiLog.Add("button " + text);
            return EngineHost.pressed.Remove(text);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
    }

    // Layers named in the project's settings are not here: a name gets the next free user layer (8 and up) on first use.
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }
    }
}
