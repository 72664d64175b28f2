// The start: does Unity's part and no more. It sets Application.dataPath, instantiates the
// boot prefab (Resources/Boot) as the root lifetime scope kept across scene loads, runs the
// player loop paced to real time, and takes one typed command a line from standard input or
// a script; the commands stand for the screen, mouse, keyboard and devices.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Filled by the reader thread started in Main and drained only by the main loop, so every
    /// command runs between frames. BlockingCollection lets the two threads add and take at the
    /// same time.
    /// </summary>
    private static readonly BlockingCollection<string> _input = new BlockingCollection<string>();

    public static int Main(string[] args)
    {
        string data = "Assets", script = null;
        for (int i = 0; i < args.Length; i++)
        {
            // A flag with no value after it, or any other argument, ends at the usage line with
            // exit code 2.
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
            else
            {
                Console.Error.WriteLine("usage: player [--data DIR] [--script FILE]");
                return 2;
            }
        }

        // Exit code 1 means the Boot prefab could not be loaded from Resources.
        EngineLoop.Boot(data);
        var boot = Resources.Load<GameObject>("Boot");
        if (boot == null) return 1;
        Object.DontDestroyOnLoad(Object.Instantiate(boot));

        // The script's lines are queued first, then standard input, then a final quit once input
        // ends, so the player stops when its input runs out. As a background thread, it does not
        // keep the process alive after Main returns.
        new Thread(() =>
        {
            if (script != null)
                foreach (var line in File.ReadAllLines(script)) _input.Add(line);
            string read;
            while ((read = Console.ReadLine()) != null) _input.Add(read);
            _input.Add("quit");
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        float waitUntil = 0f;
        while (!Application.QuitRequested)
        {
            // Queued commands run only while no wait is pending. For example, `wait 2` at
            // Time.time 5 sets waitUntil to 7, and later commands sit in the queue until frames
            // bring Time.time to 7. A failing command prints its message and leaves waitUntil
            // unchanged.
            while (Time.time >= waitUntil && !Application.QuitRequested && _input.TryTake(out var command))
            {
                Console.WriteLine("> " + command);
                try { waitUntil = Execute(command.Trim()); }
                catch (Exception e) { Console.WriteLine("! " + e.Message); }
            }
            EngineLoop.RunFrame();
            // Paces to real time: at Time.time 2.5 s and 2480 ms elapsed, the loop sleeps 20 ms.
            // When it is behind, it does not sleep.
            var ahead = Time.time * 1000 - clock.ElapsedMilliseconds;
            if (ahead > 0) Thread.Sleep((int)ahead);
        }
        return 0;
    }

    /// <summary>Runs one command; returns the simulated time before the next may run.</summary>
    private static float Execute(string command)
    {
        // The line splits into a verb and the rest after the first space. An empty line, or one
        // whose first word starts with #, does nothing.
        var parts = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) return 0f;
        string rest = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            case "quit":
                Application.Quit();
                break;
            case "wait":
                // Returns an absolute time, which Main compares with Time.time.
                return Time.time + float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
            case "tree":
                Console.Write(Tree(rest));
                break;
            default:
                // The UI, input and file commands are tried in that order, and the first that
                // accepts the verb runs it.
                if (!UiCommands.TryExecute(parts[0], rest) && !InputCommands.TryExecute(parts[0], rest)
                    && !FileCommands.TryExecute(parts[0], rest))
                    Console.WriteLine($"! unknown command: {parts[0]}");
                break;
        }
        return 0f;
    }

    /// <summary>The active objects under PATH (all scenes when empty), one a line, with their widgets.</summary>
    private static string Tree(string path)
    {
        var text = new StringBuilder();
        void Write(Transform t, int depth)
        {
            // An inactive object is left out together with its whole subtree.
            if (!t.gameObject.activeInHierarchy) return;
            text.Append(new string(' ', depth * 2)).Append(UiCommands.Path(t)).Append(UiCommands.Describe(t.gameObject)).AppendLine();
            foreach (Transform child in t) Write(child, depth + 1);
        }
        if (path.Length > 0)
        {
            // Find throws when no active object is at the path, and Main prints that as an error.
            Write(UiCommands.Find(path).transform, 0);
            return text.ToString();
        }
        // SceneManager does not list the DontDestroyOnLoad scene, so it is found through the root
        // of any object. When none is found, FirstOrDefault gives an invalid scene, which IsValid
        // drops.
        var scenes = Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount)
            .Select(UnityEngine.SceneManagement.SceneManager.GetSceneAt)
            .Concat(new[] { Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject.scene).FirstOrDefault(s => s.name == "DontDestroyOnLoad") })
            .Where(s => s.IsValid()).Distinct();
        foreach (var scene in scenes)
        {
            text.AppendLine($"[{scene.name}]");
            foreach (var root in scene.GetRootGameObjects()) Write(root.transform, 1);
        }
        return text.ToString();
    }
}
