using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the host's part. Boots the game on its Home scene and reads typed commands
/// from standard input (see README). Settings: --prefs FILE (where PlayerPrefs are kept, default
/// playerprefs.txt), --data DIR (the folder holding Resources/, default the current folder) and
/// --seed N (fixes the random draws, so a session can be replayed).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = "playerprefs.txt";
        string data = ".";
        string seed = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") prefs = args[i + 1];
            else if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--seed") seed = args[i + 1];
        }
        Player.Echo = true;
        Session.Start(Path.GetFullPath(prefs), Path.GetFullPath(data));
        if (seed != null)
        {
            UnityEngine.Random.InitState(int.Parse(seed));
        }
        Console.WriteLine("Home opened. Commands: press OBJECT METHOD [ARG], drag X,Y X,Y ..., tap OBJECT, back, wait SECONDS, show, quit");
        string line;
        while (!Player.HasQuit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
            {
                break;
            }
            string output = Session.Do(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
    }
}
