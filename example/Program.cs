/*
 * The start: loads the scene, runs the frame loop (about 30 frames a second, real time, so network
 * messages are handled while waiting) and turns typed lines into the input a mouse or touch gives.
 *   click|hover|unhover|press|release|touch PATH, type PATH TEXT, wait SECONDS, show [PATH], quit,
 *   server LINE (a line for the server stand-in's console)
 * PATH is the object's path from a scene root ("UIRoot/Center/Login/btnLogin"); "name[2]" picks the
 * third child of that name.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    static volatile bool inputEnded;

    public static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--pad")
            {
                EngineHost.Platform = RuntimePlatform.IPhonePlayer;
            }
            else if (args[i] == "--android")
            {
                EngineHost.Platform = RuntimePlatform.Android;
            }
            else if (args[i] == "--web")
            {
                EngineHost.Platform = RuntimePlatform.WindowsWebPlayer;
            }
            else if (args[i] == "--screen" && i + 1 < args.Length)
            {
                string[] wh = args[++i].Split('x');
                EngineHost.SetScreen(int.Parse(wh[0]), int.Parse(wh[1]));
            }
            else
            {
                Console.Error.WriteLine("usage: Example [--pad|--android|--web] [--screen WxH]");
                return 2;
            }
        }
        SceneBuilder.Build();
        Thread reader = new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null) lines.Enqueue(l);
            inputEnded = true;
        });
        reader.IsBackground = true;
        reader.Start();

        Frames(0.2);
        while (!EngineHost.QuitRequested)
        {
            string line;
            if (lines.TryDequeue(out line))
            {
                if (Command(line.Trim())) break;
                Frames(0.2);
            }
            else if (inputEnded)
            {
                break;
            }
            else
            {
                Frames(1 / 30.0);
            }
        }
        Console.Out.Flush();
        Environment.Exit(0);
        return 0;
    }

    /// <summary>Steps frames of 1/30 s in real time for the given seconds (at least one frame).</summary>
    public static void Frames(double seconds)
    {
        Stopwatch sw = Stopwatch.StartNew();
        int n = 0;
        do
        {
            EngineHost.Step(1 / 30f);
            n++;
            double ahead = n / 30.0 - sw.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep((int)(ahead * 1000));
        } while (n / 30.0 < seconds && !EngineHost.QuitRequested);
    }

    /// <summary>Runs one typed line; true when the program should end.</summary>
    public static bool Command(string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return false;
        Console.WriteLine("> " + line);
        string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string cmd = parts[0];
        if (cmd == "quit") return true;
        if (cmd == "server")
        {
            // an operator line for the server stand-in's console (run.sh names its input in GAME_SERVER_CONSOLE)
            string console = Environment.GetEnvironmentVariable("GAME_SERVER_CONSOLE");
            if (console == null || parts.Length < 2) Console.WriteLine("error: no server console");
            else System.IO.File.AppendAllText(console, line.Substring(7) + "\n");
            return false;
        }
        if (cmd == "wait")
        {
            double s;
            if (parts.Length < 2 || !double.TryParse(parts[1], System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out s))
            {
                Console.WriteLine("error: wait SECONDS");
                return false;
            }
            Frames(s);
            return false;
        }
        GameObject go = null;
        if (parts.Length > 1)
        {
            go = Find(parts[1]);
            if (go == null)
            {
                Console.WriteLine("error: no object " + parts[1]);
                return false;
            }
        }
        else if (cmd != "show")
        {
            Console.WriteLine("error: " + cmd + " needs a PATH");
            return false;
        }
        bool delivered = true;
        switch (cmd)
        {
            case "show": EngineHost.Dump(Console.Out, go); break;
            case "click": delivered = UICamera.Click(go); break;
            case "hover": delivered = UICamera.Hover(go, true); break;
            case "unhover": delivered = UICamera.Hover(go, false); break;
            case "press": delivered = UICamera.Press(go, true); break;
            case "release": delivered = UICamera.Press(go, false); break;
            case "type": delivered = go.GetComponent<UIInput>() != null && UICamera.Type(go, parts.Length > 2 ? parts[2] : ""); break;
            case "touch": Touch(go); break;
            default: Console.WriteLine("error: unknown command " + cmd); break;
        }
        if (!delivered)
        {
            Console.WriteLine("error: " + parts[1] + " takes no input now (hidden, disabled or not an input)");
        }
        return false;
    }

    /// <summary>Finds an object by its path from a scene root, active or not; "name[i]" is the i-th child of that name.</summary>
    public static GameObject Find(string path)
    {
        Transform cur = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0;
            int b = part.IndexOf('[');
            if (b > 0 && part.EndsWith("]"))
            {
                name = part.Substring(0, b);
                if (!int.TryParse(part.Substring(b + 1, part.Length - b - 2), out index)) return null;
            }
            Transform next = null;
            if (cur == null)
            {
                foreach (GameObject r in EngineHost.Roots)
                {
                    if (r.name == name && index-- == 0) { next = r.transform; break; }
                }
            }
            else
            {
                for (int i = 0; i < cur.GetChildCount(); i++)
                {
                    if (cur.GetChild(i).name == name && index-- == 0) { next = cur.GetChild(i); break; }
                }
            }
            if (next == null) return null;
            cur = next;
        }
        return cur == null ? null : cur.gameObject;
    }

    /// <summary>A finger down at the object's screen point (through the hands camera) for one frame, lifted the next.</summary>
    static void Touch(GameObject go)
    {
        HandPaiClick hc = Find("GameRoot/HandPaiClick").GetComponent<HandPaiClick>();
        Vector3 p = hc.handsCamera.WorldToScreenPoint(go.transform.position);
        EngineHost.SetTouch(new Vector2(p.x, p.y));
        EngineHost.Step(1 / 30f);
        EngineHost.ClearTouch();
        EngineHost.Step(1 / 30f);
    }
}
