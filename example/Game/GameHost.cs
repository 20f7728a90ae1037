// The game host's part: what Unity's player does around the scripts. It reads one command a
// line from stdin and runs frames of the engine stand-in:
//   report <scene> [attachment...]   overview   click <text> [n]   type <n> <text>
//   frame [count]   wait <seconds>   screen
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class GameHost
{
    public static GameObject overview;

    public static void Main()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
            Execute(line);
    }

    /// <summary>Runs one command; each runs at least one frame.</summary>
    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        try
        {
            Run(words, line.Trim());
        }
        catch (Exception e)
        {
            Console.WriteLine(words[0] + ": " + e.Message);
        }
    }

    static void Run(string[] words, string line)
    {
        switch (words[0])
        {
        case "report":
            BugReporter.instance.ScreenShotAndSend(words[1], closed => {
                Console.WriteLine("report closed: " + closed);
                Time.timeScale = 1;
            }, words.Skip(2).ToArray());
            Host.Frame();
            break;
        case "overview":
            if (overview)
                UnityEngine.Object.Destroy(overview);
            overview = new GameObject("[BugOverview]", typeof(BugOverviewGameObject));
            Host.Frame();
            break;
        case "click":
            // The text may hold spaces; a last word that is a number says which button.
            int n;
            if (words.Length > 2 && int.TryParse(words[^1], out n))
                Host.Click(string.Join(" ", words[1..^1]), n);
            else
                Host.Click(string.Join(" ", words[1..]), 1);
            Input();
            break;
        case "type":
            string[] parts = line.Split(' ', 3);
            Host.Type(int.Parse(parts[1]), parts.Length > 2 ? parts[2] : string.Empty);
            Input();
            break;
        case "frame":
            for (int i = words.Length > 1 ? int.Parse(words[1]) : 1; i > 0; i--)
                Host.Frame();
            break;
        case "wait":
            float end = Time.realtimeSinceStartup + float.Parse(words[1], CultureInfo.InvariantCulture);
            do
            {
                Host.Frame();
                Thread.Sleep(20);
            } while (Time.realtimeSinceStartup < end);
            break;
        case "screen":
            Host.Frame();
            foreach (string note in Host.screen)
                Console.WriteLine(note);
            break;
        default:
            Console.WriteLine("unknown command: " + words[0]);
            break;
        }
    }

    /// <summary>The frame that takes the input, then one that shows what it led to.</summary>
    static void Input()
    {
        Host.Frame();
        Host.Frame();
    }
}
