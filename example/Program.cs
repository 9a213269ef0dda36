// The host's part of the Unity player for DrawIn: lays the start scene, runs the player loop on the
// engine stand-in (stubs/UnityEngine) and reads commands from a script file or standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace DrawIn.Example
{
    /// <summary>
    /// Start must run before Run, because commands act on the scene it builds. Run handles one line
    /// at a time, and Main does the reading.
    /// </summary>
    public static class Host
    {
        public const string Help =
            "commands: wait <seconds> | tap <path> | hold <path> <seconds> | press <path> | release <path> | key <name> | show | quit";

        /// Lays the start scene as the game's start scene holds it and starts GameScene.
        public static void Start(string persistentDataPath)
        {
            Player.Reset(persistentDataPath);
            // Named "Canvas" because TopGdprTips.Create finds its parent with
            // GameObject.Find("Canvas").
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(720, 1280);
            new GameObject("TipsParent").transform.SetParent(canvas.transform, false);
            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>();
            new GameObject("Screen_Center").transform.SetParent(uiRoot.transform, false);
            new GameObject("GameScene").AddComponent<GameScene>();
            Player.Frame();
        }

        /// Runs one command line; returns what it prints (empty for most commands).
        public static string Run(string line)
        {
            // A null separator splits on any whitespace and drops empty entries, so "  tap   X "
            // gives ["tap", "X"].
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines, and lines whose first word starts with #, do nothing.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return string.Empty;
            }
            // The argument text keeps its inner spaces, so "tap UI Root/Screen_Center" passes "UI
            // Root/Screen_Center" as one path.
            string rest = line.Trim().Substring(words[0].Length).Trim();
            switch (words[0].ToLowerInvariant())
            {
                case "wait":
                    // Invariant culture makes "0.5" parse the same in every locale. A bad number
                    // throws FormatException, which Main reports.
                    Player.Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                    return string.Empty;
                // Tap, press and release each advance one frame after the input; wait and key do
                // not.
                case "tap":
                    Player.Tap(rest);
                    Player.Frame();
                    return string.Empty;
                case "press":
                    Player.Press(rest);
                    Player.Frame();
                    return string.Empty;
                case "release":
                    Player.Release(rest);
                    Player.Frame();
                    return string.Empty;
                case "hold":
                    // Splits at the last space so the path may contain spaces: "UI Root/btn 2"
                    // gives path "UI Root/btn" and 2 seconds. With no space, cut is -1 and
                    // Substring throws ArgumentOutOfRangeException, which Main reports.
                    int cut = rest.LastIndexOf(' ');
                    string path = rest.Substring(0, cut).Trim();
                    Player.Press(path);
                    Player.Wait(float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
                    Player.Release(path);
                    Player.Frame();
                    return string.Empty;
                case "key":
                    Player.PressKey(ParseKey(rest));
                    return string.Empty;
                case "show":
                    return Player.Show();
                default:
                    // Main catches this ArgumentException and prints it, and the loop goes on.
                    throw new ArgumentException("unknown command '" + words[0] + "'; " + Help);
            }
        }

        static KeyCode ParseKey(string name)
        {
            // A lone digit names the Alpha key, so "3" becomes Alpha3. Other names match KeyCode
            // members in any case, and an unknown name throws ArgumentException.
            if (name.Length == 1 && char.IsDigit(name[0]))
            {
                name = "Alpha" + name;
            }
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataPath = Path.GetFullPath("drawin-data");
            string script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    dataPath = Path.GetFullPath(args[++i]);
                }
                else if (args[i] == "--help")
                {
                    Console.WriteLine("usage: DrawIn.Example [--data DIR] [SCRIPT]\n" + Host.Help);
                    return 0;
                }
                else
                {
                    // Any other argument is taken as the script path; if there are several, the
                    // last one wins.
                    script = args[i];
                }
            }
            // Hooked before Start so log text produced while the scene is built is printed too.
            Player.Logged += text => Console.WriteLine("log: " + text);
            Host.Start(dataPath);
            // Without a script, commands come from standard input until it ends or a quit line is
            // read.
            TextReader input = script == null ? Console.In : new StreamReader(script);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // quit is handled here, not in Host.Run, which would reject it as an unknown
                // command.
                if (line.Trim() == "quit")
                {
                    break;
                }
                try
                {
                    string output = Host.Run(line);
                    if (output.Length > 0)
                    {
                        Console.Write(output.EndsWith("\n") ? output : output + "\n");
                    }
                }
                catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException)
                {
                    // Only these three exception kinds and their subclasses are reported and
                    // skipped; any other exception ends the program.
                    Console.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }
    }
}
