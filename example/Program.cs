// The start: plays the engine's and the phone app's part for the game shell. It registers the
// scenes, loads "game" (a GameStart object, plus a LuaUiPanel object with --panel) and runs frames
// until Application.Quit or --frames N; each stdin line is a host event (see README.md).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using EvroVio.Lua;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string panel = null;
        // -1 means no limit: the frame loop then runs until Host.QuitRequested.
        int frames = -1;
        // Flags are read in pairs, and the loop stops when no value follows, so a trailing flag
        // without a value is ignored; int.Parse throws on a --frames value that is not a number.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data": Host.DataPath = args[i + 1]; break;
                case "--panel": panel = args[i + 1]; break;
                case "--frames": frames = int.Parse(args[i + 1]); break;
                default: Console.Error.WriteLine("usage: [--data DIR] [--panel NAME] [--frames N]"); return 2;
            }
        }
        if (!Directory.Exists(Host.DataPath))
        {
            Console.Error.WriteLine("no data folder " + Path.GetFullPath(Host.DataPath));
            return 2;
        }

        Host.Scenes["game"] = () =>
        {
            new GameObject("GameStart").AddComponent<GameStart>();
            if (panel != null)
            {
                new GameObject(panel).AddComponent<LuaUiPanel>();
            }
        };
        Host.Scenes["empty"] = () => { };

        var events = new ConcurrentQueue<string>();
        // ReadLine blocks, so stdin is read on its own thread. Lines reach the main loop through
        // the concurrent queue, and IsBackground lets the process end while the reader still
        // waits.
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) events.Enqueue(line);
        }) { IsBackground = true };
        reader.Start();

        SceneManager.LoadScene("game");
        var clock = Stopwatch.StartNew();
        double last = 0;
        int frame = 0;
        int errors = 0;
        while (!Host.QuitRequested && (frames < 0 || frame < frames))
        {
            while (events.TryDequeue(out var line)) HostEvent(line);
            // The delta is wall time since the previous frame; the first frame gets the time since
            // the stopwatch started.
            double now = clock.Elapsed.TotalSeconds;
            Host.Frame((float)(now - last));
            last = now;
            frame++;
            // errors counts the Host.Errors entries already printed, so each one is printed once,
            // and any at all make the exit code 1.
            for (; errors < Host.Errors.Count; errors++) Console.Error.WriteLine(Host.Errors[errors]);
            Thread.Sleep(16);
        }
        Console.WriteLine(Host.QuitRequested ? "quit after " + frame + " frames" : "stopped after " + frame + " frames");
        return errors > 0 ? 1 : 0;
    }

    private static void HostEvent(string line)
    {
        // At most four parts keep the rest of a send line whole: "send Hud SetText hello world"
        // gives Hud, SetText and "hello world".
        var parts = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return;
        switch (parts[0])
        {
            case "send" when parts.Length >= 3:
                var target = GameObject.Find(parts[1]);
                if (target == null) Console.Error.WriteLine("no object " + parts[1]);
                else target.SendMessage(parts[2], parts.Length > 3 ? parts[3] : string.Empty);
                break;
            // Key names match case-insensitively; a line that fails a guard, such as "key
            // nonsense" or a send with only two parts, falls to default.
            case "key" when parts.Length == 2 && Enum.TryParse(parts[1], true, out KeyCode key):
                Host.Key(key);
                break;
            case "click" when parts.Length == 3:
                Host.Click(float.Parse(parts[1]), float.Parse(parts[2]));
                break;
            case "pause":
                Host.Pause(true);
                break;
            case "resume":
                Host.Pause(false);
                break;
            case "screen":
                foreach (var label in Host.Labels) Console.WriteLine("screen: " + label);
                break;
            default:
                Console.Error.WriteLine("unknown event: " + line);
                break;
        }
    }
}
