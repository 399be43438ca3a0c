using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for the game. It loads the scene, runs the frames and feeds the
/// touch from commands on standard input, one a line; after each it prints what the screen shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build(Environment.TickCount);
        Host.Run(0.1f);
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            if (words[0] == "quit") break;
            if (words[0].Length > 0) Console.WriteLine(Run(words[0], words.Length > 1 ? words[1] : string.Empty));
        }
    }

    /// <summary>
    /// Runs one command and returns the line to print.
    /// </summary>
    public static string Run(string command, string args)
    {
        string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (command)
        {
            case "tap":
                GameObject button = Host.Find(args);
                if (button == null || !button.activeInHierarchy) return "no button " + args + " on the screen";
                Host.Press(Camera.main.WorldToScreenPoint(button.transform.position));
                Host.Step();
                Host.Release();
                Host.Step();
                break;
            case "hold":
                if (!Numbers(a, 3)) goto default;
                Host.Press(Camera.main.WorldToScreenPoint(new Vector3(Number(a[0]), Number(a[1]), 0)));
                Host.Run(Number(a[2]));
                // The touch comes up, and a frame sees it.
                Host.Release();
                Host.Step();
                break;
            case "wait":
                if (!Numbers(a, 1)) goto default;
                Host.Run(Number(a[0]));
                break;
            case "gui":
                Host.ClickGui(args);
                break;
            case "name":
                // The name entry that the game's own screens leave to the host.
                if (!SocialGlobalVar.isLoggedIn) return "not logged in to the backend";
                SocialPlayerDetails.Instance.SubmitName(args);
                break;
            default:
                return "commands: tap NAME, hold X Y SECONDS, wait SECONDS, gui TEXT, name TEXT, quit";
        }
        return Status();
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// True when the first count values are there and are numbers.
    /// </summary>
    static bool Numbers(string[] a, int count)
    {
        return a.Length >= count && Array.TrueForAll(a[..count], s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _));
    }

    static string Text(string name)
    {
        GameObject g = Host.Find(name);
        return g != null && g.activeInHierarchy ? g.GetComponent<tk2dTextMesh>().text : string.Empty;
    }

    /// <summary>
    /// What the screen shows now, and the sounds played since the last line.
    /// </summary>
    public static string Status()
    {
        Player player = Host.Find("Player").GetComponent<Player>();
        string ship = !player.gameObject.activeSelf ? (GameController.Instance.gamePlaying ? "dead" : "hidden")
            : !player.ready ? "appearing" : player.dead ? "dead" : "alive";
        int enemies = GameController.Instance.enemyList.FindAll(e => e != null && !e.dead).Count;
        tk2dTextMesh banner = Host.Find("WaveText").GetComponent<tk2dTextMesh>();
        string bannerText = banner.gameObject.activeSelf && banner.color.a > 0 ? " | banner " + banner.text + " " + Text("WaveNumText") : string.Empty;
        AudioSource audio = Host.Find("SoundManager").GetComponent<AudioSource>();
        Dictionary<string, int> counts = new Dictionary<string, int>();
        foreach (string clip in audio.played) counts[clip] = counts.ContainsKey(clip) ? counts[clip] + 1 : 1;
        List<string> sounds = new List<string>();
        foreach (KeyValuePair<string, int> c in counts) sounds.Add(c.Value > 1 ? c.Key + " x" + c.Value : c.Key);
        audio.played.Clear();
        return "tokens " + Text("TokenLabel") + " | refill " + Text("RefillLabel") + " | score " + Text("ScoreLabel")
            + " | base " + Text("BaseLabel") + bannerText + " | ammo " + Text("AmmoLabel") + " | ship " + ship
            + " | enemies " + enemies + " | time " + Time.timeScale.ToString("0.00", CultureInfo.InvariantCulture)
            + " | pitch " + audio.pitch.ToString("0.00", CultureInfo.InvariantCulture) + " | sounds " + string.Join(", ", sounds);
    }
}
