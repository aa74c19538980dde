// The start: does the engine's part. It builds the main scene's root objects (or the SDK sample scene), runs
// frames of game time and reads one command a line from standard input (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Run turns seconds into steps of this length, so "wait 1" runs 30 steps and "wait 0.5" runs
    /// 15.
    /// </summary>
    const float FrameTime = 1f / 30f;
    /// <summary>
    /// Set once from "--scene Sample"; it sends click and show to the GUI-button paths instead of
    /// the scene hierarchy.
    /// </summary>
    static bool sampleScene;

    public static int Main(string[] args)
    {
        string prefs = "player.prefs";
        // Arguments are read in pairs, flag then value, so an unknown flag skips its value and a
        // last argument without a value is ignored. Any scene name but "Sample" builds the main
        // scene.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") prefs = args[i + 1];
            else if (args[i] == "--scene") sampleScene = args[i + 1] == "Sample";
        }
        // Resolved against the working directory at start, so the engine is given an absolute
        // path.
        EngineHost.PrefsFile = Path.GetFullPath(prefs);
        if (sampleScene) new GameObject("Sample").AddComponent<Sample>();
        else BuildMainScene();
        // One frame runs before the first command is read, so the scene has been stepped once
        // before any input acts on it.
        EngineHost.Step();

        string line;
        // Reading stops at end of input or once the engine reports a quit; lines after a quit are
        // never read.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // At most two parts, the command and the rest; the rest may keep leading spaces, hence
            // the trim below. Blank lines give no words and are skipped without an echo.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            // Each command is echoed with "> " so the output shows which command produced which
            // lines.
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                // Invariant culture, so "0.5" means half a second whatever the machine's locale.
                case "wait": Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "click": Click(arg); break;
                // The rest is split into a block path and a cell path.
                case "drag": string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries); Drag(parts[0], parts[1]); break;
                // Back is an Escape key release followed by one frame.
                case "back": EngineHost.KeyUp(KeyCode.Escape); Run(FrameTime); break;
                case "show": Show(); break;
                // Quit ends at once, with no further frames.
                case "quit": return 0;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        if (EngineHost.QuitRequested) Console.WriteLine("[Player] the application quit");
        return 0;
    }

    // The main scene's root objects, as the scene file would hold them.
    static void BuildMainScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject uiRoot = new GameObject("UI Root");
        new GameObject("Anchor_center").transform.SetParent(uiRoot.transform);
        uiRoot.AddComponent<UIPopupRoot>();

        GameObject fade = new GameObject("FadeController");
        new GameObject("FadeSource").AddComponent<UISprite>().transform.SetParent(fade.transform);
        new GameObject("advance_01").transform.SetParent(fade.transform);
        new GameObject("advance_02").transform.SetParent(fade.transform);
        fade.AddComponent<FadeController>();

        GameObject particles = new GameObject("Particle_Center");
        new GameObject("Particle_Center").transform.SetParent(particles.transform);
        particles.AddComponent<Particle_Center>();

        new GameObject("MainScene").AddComponent<MainScene>();
    }

    static void Run(float seconds)
    {
        // Rounds to the nearest whole frame count but runs at least one: 0.01 s gives round(0.3) =
        // 0 and so one step, and 0.1 s gives three. A quit during the run stops it early.
        for (int n = Math.Max(1, (int)Math.Round(seconds / FrameTime)); n > 0 && !EngineHost.QuitRequested; --n)
            EngineHost.Step();
    }

    static string PathOf(Transform t, Transform root = null)
    {
        // Names are joined with "/" from t upward, stopping before root, or at the scene root when
        // root is null. An example is "Anchor_center/Popup/OK" below "UI Root".
        string path = t.name;
        for (Transform p = t.parent; p != null && p != root; p = p.parent) path = p.name + "/" + path;
        return path;
    }

    // The last active object in hierarchy order whose path ends with the given one: the popup shown last wins.
    static GameObject FindActive(string path, Func<GameObject, bool> filter)
    {
        GameObject found = null;
        foreach (GameObject go in EngineHost.AllObjects)
        {
            string full = PathOf(go.transform);
            // A suffix must start at a "/" boundary, so "OK" matches "Popup/OK" but not
            // "Popup/NotOK". Each later match replaces the earlier one.
            if (go.activeInHierarchy && filter(go) && (full == path || full.EndsWith("/" + path))) found = go;
        }
        return found;
    }

    static void Click(string path)
    {
        if (sampleScene) { EngineHost.PressGuiButton(path); Run(FrameTime); return; }
        // Only objects holding a button or a toggle count as targets.
        GameObject target = FindActive(path, go => go.GetComponent<UIButton>() != null || go.GetComponent<UIToggle>() != null);
        if (target == null) { Console.WriteLine("no active button: " + path); return; }
        // OnClick goes to every component on the target, and a target with no receiver is not an
        // error.
        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Run(FrameTime);
    }

    // Picks up the block by its tile, moves it so that its pivot lies on the cell, and drops it, over several frames.
    static void Drag(string block, string cell)
    {
        // Any active object qualifies here, whatever its components.
        GameObject blockObject = FindActive(block, go => true);
        GameObject cellObject = FindActive(cell, go => true);
        BoxCollider tile = blockObject == null ? null : blockObject.GetComponentInChildren<BoxCollider>();
        if (tile == null || cellObject == null) { Console.WriteLine("cannot drag " + block + " to " + cell); return; }
        // The pointer starts on the first BoxCollider among the block's children, not on the
        // block's pivot.
        Vector3 mouse = tile.transform.position;
        EngineHost.MouseDown(mouse.x, mouse.y);
        Run(FrameTime);
        for (int i = 0; i < 5; ++i)
        {
            // Each step moves 1/(5-i) of the gap between the cell and where the block is now,
            // re-read after every frame. If the block moves with the pointer, the gap closes
            // evenly: a gap of 10 gives steps of 2, 2, 2, 2 and 2, and the last step lands the
            // pivot on the cell.
            Vector3 step = (cellObject.transform.position - blockObject.transform.position) * (1f / (5 - i));
            mouse += step;
            EngineHost.MouseMove(mouse.x, mouse.y);
            Run(FrameTime);
        }
        // Released where the last move ended.
        EngineHost.MouseUp(mouse.x, mouse.y);
        Run(FrameTime);
    }

    static void Show()
    {
        if (sampleScene) { foreach (string entry in EngineHost.GuiLog) Console.WriteLine(entry); return; }
        // Only active direct children of the anchor that hold a UIPopup are listed, in child
        // order.
        Transform anchor = GameObject.Find("UI Root/Anchor_center").transform;
        for (int i = 0; i < anchor.childCount; ++i)
        {
            Transform popup = anchor.GetChild(i);
            if (!popup.gameObject.activeInHierarchy || popup.GetComponent<UIPopup>() == null) continue;
            Console.WriteLine(popup.name);
            ShowWidgets(popup, popup);
        }
    }

    static void ShowWidgets(Transform t, Transform popup)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            // An inactive child is skipped with its whole subtree, since the recursion below is
            // not reached.
            if (!child.gameObject.activeSelf) continue;
            List<string> parts = new List<string>();
            UILabel label = child.GetComponent<UILabel>();
            if (label != null) parts.Add("label \"" + label.text + "\"");
            UIButton button = child.GetComponent<UIButton>();
            if (button != null) parts.Add("button " + (button.isEnabled ? "on" : "off"));
            UIToggle toggle = child.GetComponent<UIToggle>();
            if (toggle != null) parts.Add("toggle " + (toggle.value ? "on" : "off"));
            UISprite sprite = child.GetComponent<UISprite>();
            if (sprite != null) parts.Add("sprite " + sprite.spriteName);
            UI2DSprite sprite2D = child.GetComponent<UI2DSprite>();
            if (sprite2D != null && sprite2D.sprite2D != null) parts.Add("sprite " + sprite2D.sprite2D.name);
            // A child is printed only when it has something to show, as its path below the popup
            // and its widget parts, e.g. "  Buttons/OK button on". The walk still descends into
            // every active child.
            if (parts.Count > 0) Console.WriteLine("  " + PathOf(child, popup) + " " + string.Join(" ", parts));
            ShowWidgets(child, popup);
        }
    }
}
