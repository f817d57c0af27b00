using System;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part and no more. It builds the main scene, lets one second of
/// game time pass so start-up completes, then reads commands from standard input, one a line, and
/// prints each result. Usage: Game [--prefs FILE] (PlayerPrefs file, default "player.prefs").
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        for (var i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--prefs")
            {
                PlayerPrefs.FilePath = args[i + 1];
            }
        }

        var commands = new Commands(SceneBuilder.Build());
        EngineLoop.Run(1f);
        Console.WriteLine("ready");

        string line;
        while (!commands.Quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            var result = commands.Run(line);
            if (result.Length > 0)
            {
                Console.WriteLine(result.TrimEnd('\n', '\r'));
            }
        }
    }
}
