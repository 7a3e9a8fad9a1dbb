/*
 * Checks the map chooser, level start, winning, losing, back-key and pause handling, and the level
 * files, with Play commands and the text from Show. Saved writes a chosen star string and other
 * PlayerPrefs and then restarts, so a test can begin from any progress. Lose spends moves without
 * meeting goals, and OpenPopups picks the open-popup names out of Show.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// A game whose saved progress holds these stars per map (the last entry is the next map to
    /// play), with other saved values besides.
    /// </summary>
    private static Play Saved(string stars, params (string key, object value)[] values)
    {
        Play play = new Play();
        // Writes a highscore list with one "0" per map to match the star string; "320", for
        // example, gives "0,0,0".
        PlayerPrefs.SetString("map", stars);
        PlayerPrefs.SetString("highscore", string.Join(",", stars.Select(star => "0")));
        foreach ((string key, object value) in values)
        {
            // Values must be boxed int or float: ints go to SetInt, and anything else is cast to
            // float for SetFloat.
            if (value is int number)
            {
                PlayerPrefs.SetInt(key, number);
            }
            else
            {
                PlayerPrefs.SetFloat(key, (float)value);
            }
        }
        // Restart makes the game load the values written above.
        play.Restart();
        return play;
    }

    /// <summary>
    /// Spends the moves on chains of three that are not goal colours until a popup opens.
    /// </summary>
    private static string Lose(Play play)
    {
        Spot[] goals = GameObjectBundle.map.targetSpot;
        // Stops when any popup opens or after 40 moves. Chains that avoid goal colours are
        // preferred so the goals stay unmet, and any chain is used when none avoids them.
        for (int i = 0; i < 40 && !PopupController.currentActive; i++)
        {
            play.Do("drag " + (Play.Chain(3, spot => !goals.Contains(spot)) ?? Play.Chain(3)), "wait 1");
        }
        return play.Show();
    }

    private static string OpenPopups(string show)
    {
        // Takes the first "popups:" line and drops its seven-character label: "popups: A, B" gives
        // "A, B", and an empty list gives "".
        return show.Split('\n').First(line => line.StartsWith("popups:")).Substring(7).Trim();
    }

    [Fact]
    public void MapChoice()
    {
        // Stars 3, 2, 0 make level 3 the next to play and level 4 locked, and liveTime 0 means no
        // lives.
        using (Play play = Saved("320", ("liveTime", 0f)))
        {
            string show = play.Do("wait 11", "press Home OnButtonPlay", "show");
            Assert.Contains(string.Join(Environment.NewLine, "Level1: 3 stars", "Level2: 2 stars", "Level3: 0 stars", "Level4: locked"), show);

            show = play.Do("tap Level1", "show");
            Assert.Contains("scene: MapChooseOcean", show);
            // With no lives a tap opens OutOfLive instead of the level; about 11 s of the 1200 s
            // per life have passed, so the next life shows 19:4x.
            Assert.Equal("OutOfLive", OpenPopups(show));
            Assert.Matches("NextLife: 19:4\\d", show);

            // Three diamonds cannot pay for a full refill, so OutOfDiamond stacks on top, and back
            // closes only that popup.
            show = play.Do("press OutOfLive BuyFullLive", "show");
            Assert.Equal("OutOfLive, OutOfDiamond", OpenPopups(show));
            Assert.Contains("diamonds 3, lives 0", show);
            Assert.Equal("OutOfLive", OpenPopups(play.Do("back", "show")));

            // The video gives one life and closes the popup; level 2, a timed level, then starts
            // and spends it.
            show = play.Do("press OutOfLive WatchVideo", "wait 1.1", "show");
            Assert.Equal("", OpenPopups(show));
            Assert.Contains("lives 1", show);

            show = play.Do("tap Level2", "show");
            Assert.Contains("scene: GamePlay", show);
            Assert.Contains("lives 0", show);
            Assert.Contains("MovesTitle: TIME", show);
        }
    }

    [Fact]
    public void LevelStart()
    {
        using (Play play = Saved("330"))
        {
            // Opening level 2 spends a life (5 → 4) and shows a 2:00 timer with two goals.
            play.OpenLevel(2);
            string show = play.Show();
            Assert.Contains("lives 4", show);
            Assert.Contains("MovesTitle: TIME", show);
            Assert.Contains("Moves: 2:00", show);
            Assert.Contains("Goal1Left: 4", show);
            Assert.Contains("Goal2Left: 3", show);
            Assert.DoesNotContain("Goal3Left", show);
            string[] layout = { "ooooooo", "o#ooo#o", "ooo3ooo", "..o2o..", "ooo3ooo", "o#ooo#o", "ooooooo" };
            // Each cell becomes a colour letter (B, G, P or Y), a space and a marker (space, '#'
            // or the digit); '.' becomes an empty slot with two spaces, and cells are joined by
            // single spaces. "o#", for example, gives "[BGPY]   [BGPY] #", and rows may end in
            // whitespace.
            string pattern = string.Join("\\s*\n", layout.Select(row => string.Join(" ", row.Select(cell =>
                cell == '.' ? "\\.  " : "[BGPY] " + (cell == 'o' ? " " : cell == '#' ? "#" : cell.ToString())))));
            Assert.Matches("^" + pattern + "\\s*$", Session.Board());
            Assert.NotNull(Session.Find("GamePlayBackground5"));

            // Back on the map, level 3 spends another life (4 → 3) and has 25 moves.
            show = play.Do("press GameController Escape", "tap Level3", "show");
            Assert.Contains("lives 3", show);
            Assert.Contains("Moves: 25", show);
            Assert.Contains("Goal1Left: 1", show);
            Assert.Contains("Goal2Left: 1", show);
            Assert.Contains("1", Session.Board());
            Assert.Contains("2", Session.Board());
        }
    }

    [Fact]
    public void Win()
    {
        using (Play play = new Play())
        {
            play.OpenLevel(1);
            play.Win();
            // Right after winning, moves are left over and no life has been spent on level 1.
            int movesLeft = int.Parse(GameController.main.textMoves.text);
            int scoreAtWin = GameController.main.target.GetScore();
            Assert.Equal(5, DataController.main.live);
            Assert.True(movesLeft > 0);

            int lineDots = 0;
            string show = "";
            // Polls every 0.1 s for up to 10 s until Win shows, keeping the most board cells seen
            // as a dot letter followed by '|' or '-'.
            for (int i = 0; i < 100 && !show.Contains("popups: Win"); i++)
            {
                show = play.Do("wait 0.1", "show");
                lineDots = Math.Max(lineDots, Regex.Matches(show, "[BGPRWY][|-]").Count);
            }
            int score = GameController.main.target.GetScore();
            Assert.Contains("Moves: 00", show);
            Assert.True(lineDots >= movesLeft - 2, lineDots + " line dots for " + movesLeft + " moves");
            // Each move left adds the average score of the moves used.
            int limit = GameObjectBundle.map.limitMove;
            // With 20 moves, 5 left and 300 points at the win, for example, the final score must
            // be at least 300 × 20 / 15 − 1 = 399.
            Assert.True(score >= scoreAtWin * limit / (limit - movesLeft) - 1, score + " after " + scoreAtWin);
            Assert.Contains("WinScore: " + score, show);
            Assert.Contains("BestScore: " + score, show);
            Assert.Contains("Level: LEVEL 1", show);
            Assert.Contains("win stars: 3", show);
            // "30" means three stars on level 1 and level 2 next; the highscore list gains a 0 for
            // it.
            Assert.Equal("30", PlayerPrefs.GetString("map"));
            Assert.Equal(score + ",0", PlayerPrefs.GetString("highscore"));
            Assert.DoesNotContain(Player.Log, line => line.Contains("interstitial shown"));

            // Next starts level 2 after 2.1 s, which is timed and spends a life.
            show = play.Do("press Win Next", "wait 2.1", "show");
            Assert.Contains("scene: GamePlay", show);
            Assert.Contains("MovesTitle: TIME", show);
            Assert.Contains("lives 4", show);
        }
    }

    [Fact]
    public void Win_AdAfterMapThreeNextAfterLastMapAndReplayKeepsBest()
    {
        // Stars 3330 make level 4, the last of four maps, the next to play.
        using (Play play = Saved("3330"))
        {
            play.OpenLevel(4);
            play.Win();
            play.WaitForWinPopup();
            int first = GameController.main.target.GetScore();
            // The star string expected after the win is the three earlier stars, the new count and
            // a 0.
            string stars = "333" + GameController.main.target.GetCurrentStar() + "0";
            Assert.Contains(Player.Log, line => line == "Ads: video interstitial shown");
            // Next after the last map returns to the map chooser instead of a level.
            Assert.Contains("scene: MapChooseOcean", play.Do("press Win Next", "wait 2.1", "show"));
            Assert.Equal(stars, PlayerPrefs.GetString("map"));

            play.Do("tap Level4");
            play.Win();
            string show = play.WaitForWinPopup();
            // A replay keeps the higher of the two scores as best, both on screen and in the saved
            // list.
            int best = Math.Max(first, GameController.main.target.GetScore());
            Assert.Contains("BestScore: " + best, show);
            Assert.EndsWith("," + best + ",0", PlayerPrefs.GetString("highscore"));
            Assert.Contains("scene: MapChooseOcean", play.Do("press Win GotoMap", "show"));
        }
    }

    [Fact]
    public void Lose_OutOfTimeContinueGiveUpAndRetry()
    {
        using (Play play = Saved("30"))
        {
            play.OpenLevel(2);
            // Level 2 runs 120 s, and at 121 s OutOfMove shows the time message.
            string show = play.Do("wait 121", "show");
            Assert.Contains("popups: OutOfMove", show);
            Assert.Contains("running out of time", show);

            // Continue adds between 30 and 37 seconds: the clock reads 0:3x, and 37 s later the
            // popup is back.
            show = play.Do("press OutOfMove Continue", "show");
            Assert.Contains("Moves: 0:3", show);
            Assert.DoesNotContain("OutOfMove", show);

            Assert.Contains("popups: OutOfMove", play.Do("wait 37", "show"));
            Assert.Contains("popups: LevelFail", play.Do("press OutOfMove GiveUp", "show"));
            // Retry spends another life (4 → 3) and restarts the timer.
            show = play.Do("press LevelFail Retry", "wait 2.1", "show");
            Assert.Contains("scene: GamePlay", show);
            Assert.Contains("lives 3", show);
            Assert.Contains("Moves: 1:59", show);
        }
    }

    [Fact]
    public void Lose_OutOfMovesContinueBackKeyAndRetryWithoutLife()
    {
        // liveTime 1200 is exactly one life, which opening level 1 spends.
        using (Play play = Saved("0", ("liveTime", 1200f)))
        {
            play.OpenLevel(1);
            string show = Lose(play);
            Assert.Contains("popups: OutOfMove", show);
            Assert.Contains("NO MOVES!", show);
            // Continue adds 10 moves.
            Assert.Contains("Moves: 10", play.Do("press OutOfMove Continue", "show"));

            Assert.Contains("popups: OutOfMove", Lose(play));
            Assert.Contains("popups: LevelFail", play.Do("back", "show"));
            show = play.Do("press LevelFail Retry", "show");
            // Retry with no lives left stacks OutOfLive over LevelFail, and three backs bring the
            // player out to the map.
            Assert.Contains("popups: LevelFail, OutOfLive", show);
            Assert.Contains("lives 0", show);
            Assert.Contains("scene: MapChooseOcean", play.Do("back", "back", "back", "show"));
        }
    }

    [Fact]
    public void BackKeyAndPause()
    {
        using (Play play = Saved("30"))
        {
            play.OpenLevel(2);
            Assert.Contains("popups: QuitLevel", play.Do("back", "show"));
            // While QuitLevel is open, 30 s pass without the clock moving; back then closes it and
            // the clock still reads 1:59.
            string show = play.Do("wait 30", "back", "wait 0.1", "show");
            Assert.Contains("scene: GamePlay", show);
            Assert.DoesNotContain("QuitLevel", show);
            Assert.Contains("Moves: 1:59", show);

            Assert.Contains("popups: Pause", play.Do("press GameController Setting", "show"));
            // While paused, drags score nothing and the clock stays at 1:59; after back, 2 s run
            // down to 1:57.
            show = play.Do("drag " + Play.Chain(3), "wait 30", "show");
            Assert.Contains("Score: 0", show);
            Assert.Contains("Moves: 1:59", show);
            show = play.Do("back", "wait 2", "show");
            Assert.DoesNotContain("Pause", show);
            Assert.Contains("Moves: 1:57", show);

            Assert.Contains("scene: MapChooseOcean", play.Do("back", "press GameController Escape", "show"));
        }
    }

    [Fact]
    public void Screens_LockedLevelLivesForDiamondsAndBoosterShopRefusal()
    {
        // No lives, 7 diamonds and no item2 boosters.
        using (Play play = Saved("0", ("liveTime", 0f), ("diamond", 7), ("item2", 0)))
        {
            // Tapping the locked level 2 starts nothing and opens no popup.
            string show = play.Do("wait 11", "press Home OnButtonPlay", "tap Level2", "show");
            Assert.Contains("scene: MapChooseOcean", show);
            Assert.Equal("", OpenPopups(show));

            // A full refill costs 5 diamonds (7 → 2), and opening level 1 then spends one of the
            // lives.
            show = play.Do("tap Level1", "press OutOfLive BuyFullLive", "show");
            Assert.Contains("diamonds 2, lives 5", show);
            Assert.DoesNotContain("OutOfLive", show);
            Assert.Contains("lives 4", play.Do("tap Level1", "show"));

            Assert.Contains("popups: ShopSp2", play.Do("press GameController ButtonSupport2", "show"));
            // Two diamonds cannot buy the booster, so OutOfDiamond stacks and the counts are
            // unchanged; the first back closes it, the next closes ShopSp2, and the last opens
            // QuitLevel.
            show = play.Do("press ShopSp2 Buy", "show");
            Assert.Contains("popups: ShopSp2, OutOfDiamond", show);
            Assert.Contains("diamonds 2, lives 4, boosters 3 0 3 3", show);
            Assert.Contains("popups: ShopSp2", play.Do("back", "show"));
            Assert.Contains("popups: QuitLevel", play.Do("back", "back", "show"));
        }
    }

    [Fact]
    public void LevelFiles()
    {
        using (new Play())
        {
            List<Map> maps = new List<Map>();
            // Loads map1, map2 and on until a file is missing, and expects four maps.
            for (int n = 1; File.Exists(Path.Combine(Play.Root, "Resources", "Maps", "map" + n + ".txt")); n++)
            {
                maps.Add(Map.GetMap("Maps/map" + n));
            }
            Assert.Equal(4, maps.Count);
            foreach (Map map in maps)
            {
                int cells = 0, spaces = 0, ice = 0;
                for (int x = 0; x < map.LengthX; x++)
                {
                    for (int y = 0; y < map.LengthY; y++)
                    {
                        cells++;
                        spaces += map.isSpace[x, y] ? 1 : 0;
                        bool isIce = map.ice != null && map.ice[x, y];
                        ice += isIce ? 1 : 0;
                        // Ice and cage cells must be static, and no map uses wood.
                        Assert.True(map.isStatic[x, y] || !(isIce || (map.cage != null && map.cage[x, y])));
                        Assert.False(map.wood != null && map.wood[x, y]);
                    }
                }
                int pool = map.numberSlotSpots.Sum(slot => slot);
                Assert.Equal(spaces, map.LengthSpace);
                // The slot counts must cover every non-space cell and sum to at most 255.
                Assert.InRange(pool, cells - spaces, 255);
                Assert.Equal(3, map.scoresOfStar.Length);
                Assert.Equal(ice, map.numberIce.Length);
                Assert.Equal(map.numberSlotSpots.Length, map.serialSpots.Length);
            }
            // Each map must carry its own feature: moves on map 1, time, spaces, cages and ice on
            // map 2, hard items, a three-star goal and random serial spots on map 3, and clouds on
            // map 4 alone.
            Assert.True(maps[0].limitMove > 0 && maps[0].targetSpot.Length > 0 && maps[0].LengthSpace == 0 && maps[0].cage == null && maps[0].ice == null);
            Assert.True(maps[1].limitMove == 0 && maps[1].limitTime > 0 && maps[1].LengthSpace > 0 && maps[1].targetCage > 0 && maps[1].targetIce > 0);
            Assert.True(maps[2].hardItem1 > 0 && maps[2].hardItem2 > 0 && maps[2].targetGet3Star && maps[2].randomSerialSpot);
            Assert.True(maps[3].clound && !maps[0].clound && !maps[1].clound && !maps[2].clound);
        }
    }
}
