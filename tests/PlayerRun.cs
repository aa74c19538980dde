using System.Diagnostics;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;

// Runs the start (Player) in a fresh process, as a user does: a command script on standard input, its output back.
public static class PlayerRun
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static string NewPrefs()
    {
        string path = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N") + ".prefs");
        return path;
    }

    public static string Run(string prefs, string script, string scene = "Main")
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--prefs", prefs, "--scene", scene })
        {
            WorkingDirectory = Root, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
        };
        using Process process = Process.Start(start);
        Task<string> output = process.StandardOutput.ReadToEndAsync();
        process.StandardInput.Write(script.Replace("; ", "\n") + "\n");
        process.StandardInput.Close();
        Assert.True(process.WaitForExit(120000), "the start did not end");
        return output.Result;
    }

    // The lines that one `show` printed: from its echo to the next command's.
    public static string Shown(string output, int which = 0)
    {
        string[] parts = output.Split("> show\n");
        string part = parts[which + 1];
        int end = part.IndexOf("\n> ");
        return end < 0 ? part : part.Substring(0, end + 1);
    }

    // A fresh engine and a GameManager on this prefs file, in this process (the game's own save and rules).
    public static void Fresh(string prefs)
    {
        EngineHost.Reset();
        EngineHost.ResourcesRoot = Path.Combine(Root, "Resources");
        EngineHost.PrefsFile = prefs;
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("SoundManager").AddComponent<SoundManager>();
    }

    // The game, the stand-ins and the start loaded anew, with fresh static state that goes with them.
    public sealed class OwnGame : AssemblyLoadContext
    {
        public OwnGame() : base(true) { }
        protected override Assembly Load(AssemblyName name) =>
            name.Name is "Game" or "Stubs" or "Player" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        public Type Get(string assembly, string type) => LoadFromAssemblyName(new AssemblyName(assembly)).GetType(type, true);
    }
}
