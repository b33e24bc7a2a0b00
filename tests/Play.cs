// Test helper: starts the game as example/ does, with progress in memory, and plays typed commands.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static StringWriter Log;

    /// <summary>A first start: no saved progress, level 0 loaded, one frame run.</summary>
    public static void NewGame(int cash = 0)
    {
        Host.Log = Log = new StringWriter();
        Commands.Start(null);
        Do("wait 0.02");
        PlayerPrefs.SetInt("Cash", cash);
    }

    public static string Do(params string[] lines) => string.Concat(lines.Select(Commands.Run));

    /// <summary>The active Texts, by object name.</summary>
    public static Dictionary<string, string> Show() =>
        Do("show").Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r').Split(": ", 2))
            .GroupBy(p => p[0]).ToDictionary(g => g.Key, g => g.First().ElementAtOrDefault(1) ?? "");

    public static Car Car(string tag = "Player") => GameObject.FindGameObjectWithTag(tag)?.GetComponent<Car>();

    public static Garage Garage => GameObject.Find("Garage").GetComponent<Garage>();

    /// <summary>Races from the garage, pressing A whenever the shift light is lit, until the finish or the time runs out.</summary>
    public static float Race(int difficulty, float seconds = 60)
    {
        Do("send Garage GoRace " + difficulty, "wait 0.02");
        float time = 0;
        for (; time < seconds && !Car().Finish; time += Host.FixedStep)
            Do(GameObject.Find("ShiftLED") != null ? "key A" : "wait 0.02");
        return time;
    }
}
