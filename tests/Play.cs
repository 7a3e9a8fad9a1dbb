using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game on the example's scenes for one test, with its own PlayerPrefs file. Fails the
/// test when the game logged an exception.
/// </summary>
public sealed class Play : IDisposable
{
    public static readonly string Root = FindRoot();
    public readonly string prefs;

    public Play(int seed = 1)
    {
        prefs = Path.Combine(Path.GetTempPath(), "dots-" + Guid.NewGuid().ToString("N") + ".txt");
        UnityEngine.Purchasing.UnityPurchasing.Reset();
        Restart(seed);
    }

    private static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "Resources", "Maps")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    /// <summary>
    /// Quits and starts the game again on the same saved data and store.
    /// </summary>
    public void Restart(int seed = 1)
    {
        Session.Start(prefs, Root);
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>
    /// Runs typed commands; returns what the last one printed.
    /// </summary>
    public string Do(params string[] commands)
    {
        string output = "";
        foreach (string command in commands)
        {
            output = Session.Do(command);
        }
        return output;
    }

    public string Show()
    {
        return Session.Do("show");
    }

    /// <summary>
    /// From a first start: loading ends, Play, then the level's button.
    /// </summary>
    public void OpenLevel(int serial)
    {
        Do("wait 11", "press Home OnButtonPlay", "tap Level" + serial);
    }

    public static MatrixSpots Board
    {
        get { return GameController.main.spots; }
    }

    /// <summary>
    /// A drag of that many touching dots of one colour that the filter accepts (any colour
    /// without one) on the board ("x,y x,y ..."), or null.
    /// </summary>
    public static string Chain(int length, Func<Spot, bool> colour = null)
    {
        MatrixSpots m = Board;
        for (int x = 0; x < m.LengthX; x++)
        {
            for (int y = 0; y < m.LengthY; y++)
            {
                List<(int x, int y)> path = new List<(int x, int y)>();
                if ((colour == null || colour(m.spots[x, y])) && Walk(m, x, y, length, path))
                {
                    return string.Join(" ", path.Select(p => p.x + "," + p.y));
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Drags the longest chains of the level's goal colours until its goals are met.
    /// </summary>
    public void Win()
    {
        Spot[] goals = GameObjectBundle.map.targetSpot;
        for (int i = 0; i < 30 && !Board.IsWin(); i++)
        {
            string chain = null;
            for (int length = 6; chain == null && length >= 3; length--)
            {
                chain = Chain(length, spot => goals.Contains(spot));
            }
            Do("wait 1", "drag " + (chain ?? Chain(3)));
        }
        Assert.True(Board.IsWin());
    }

    /// <summary>
    /// Lets the end bonus run until the win popup shows; returns the screen then.
    /// </summary>
    public string WaitForWinPopup()
    {
        string show = "";
        for (int i = 0; i < 100 && !show.Contains("popups: Win"); i++)
        {
            show = Do("wait 0.2", "show");
        }
        return show;
    }

    private static bool Walk(MatrixSpots m, int x, int y, int length, List<(int x, int y)> path)
    {
        if (x < 0 || y < 0 || x >= m.LengthX || y >= m.LengthY || path.Any(p => p.x == x && p.y == y))
        {
            return false;
        }
        Spot spot = m.spots[x, y];
        if (spot < Spot.blue || spot > Spot.yellow || (path.Count > 0 && m.spots[path[0].x, path[0].y] != spot))
        {
            return false;
        }
        path.Add((x, y));
        if (path.Count == length)
        {
            return true;
        }
        for (int dx = -1; dx <= 1; dx++)
        {
            for (int dy = -1; dy <= 1; dy++)
            {
                if ((dx != 0 || dy != 0) && Walk(m, x + dx, y + dy, length, path))
                {
                    return true;
                }
            }
        }
        path.RemoveAt(path.Count - 1);
        return false;
    }

    public void Dispose()
    {
        File.Delete(prefs);
        string exception = Player.Log.FirstOrDefault(line => line.StartsWith("Exception"));
        Assert.True(exception == null, exception);
    }
}
