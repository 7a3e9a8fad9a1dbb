/*
 * Drives the dots game end to end through a Play session. Each test reaches a level, scripts input
 * and game time as command strings passed to play.Do, and then checks three things: the text from
 * play.Show, the arrays on Play.Board, and scene objects reached through Player.Roots or Session.
 * The helpers Open, Paint and LineDot put the board into a known layout before a drag, so the
 * expected scores and counts follow from fixed colours rather than whatever the level dealt. Each
 * Play is disposed by its using block, and the level-file test also deletes its temporary data
 * folder in finally.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// Six rows of six cells, with the last string painted at y = 0. Its first three cells, 0,0 to
    /// 2,0, are the only three same-coloured dots in a line, because every other row alternates two
    /// colours and each pair of like rows is kept apart by a row of other colours.
    /// </summary>
    private static readonly string[] RedRow = { "BGBGBG", "RYRYRY", "BGBGBG", "RYRYRY", "BGBGBG", "RRRYRY" };

    /// <summary>
    /// Lets 11 seconds of game time pass and overwrites mapInfo before pressing Home's play button.
    /// It then taps the button named "Level" plus the number, which reaches the level through the
    /// menus rather than through play.OpenLevel.
    /// </summary>
    internal static void Open(Play play, int level)
    {
        play.Do("wait 11");
        DataController.main.mapInfo = "0000".ToCharArray();
        play.Do("press Home OnButtonPlay", "tap Level" + level);
    }

    /// <summary>
    /// Colours the board's dots, top row first, one letter a cell (B G P R W Y; - leaves a cell
    /// as it is).
    /// </summary>
    private static void Paint(params string[] rows)
    {
        MatrixSpots m = Play.Board;
        for (int r = 0; r < rows.Length; r++)
        {
            for (int x = 0; x < rows[r].Length; x++)
            {
                // IndexOf gives 0 for '-' and -1 for any letter outside the list, and both leave
                // the cell untouched. The index is cast straight to Spot, so B to Y must match
                // Spot's values 1 to 6 in this order.
                int spot = "-BGPRWY".IndexOf(rows[r][x]);
                if (spot > 0)
                {
                    // Text row r is board row LengthY - 1 - r, so on a 7-row board the sixth
                    // string lands on y = 1. The spot array and the dot's look are both set so
                    // that model and scene agree. Each string must be no wider than the board.
                    m.spots[x, m.LengthY - 1 - r] = (Spot)spot;
                    m.dots[x, m.LengthY - 1 - r].Change((Spot)spot);
                }
            }
        }
    }

    private static void LineDot(int x, int y, bool vertical)
    {
        // Coordinates are x, y with y = 0 at the bottom, the same as Paint's last string.
        Dot dot = Play.Board.dots[x, y];
        dot.SetLineDot();
        dot.isLineDotVertical = vertical;
    }

    private static int Roots(string name)
    {
        // Counts root objects named name plus "(Clone)", the name spawned copies carry, so
        // Roots("Crash") counts the live crash effects.
        return Player.Roots.Count(g => g.name == name + "(Clone)");
    }

    [Fact]
    public void Chains()
    {
        using (Play play = new Play())
        {
            play.OpenLevel(1);
            MatrixSpots m = Play.Board;
            // The returned cells are "x,y" pairs separated by spaces.
            string chain = Play.Chain(3);
            string[] cells = chain.Split(' ');
            // The drag goes back onto the second cell, which drops the third. The checks below
            // show that this release takes no move, scores nothing, and leaves every dot at its
            // rest scale.
            play.Do("drag " + chain + " " + cells[1]);
            string show = play.Show();
            Assert.Contains("Moves: 20", show);
            Assert.Contains("Score: 0", show);
            Assert.All(m.dots.Cast<Dot>(), d => Assert.Equal(d.dotEffect.rootScale, d.transform.localScale));
            // chain[0] and chain[2] are the first cell's x and y digits, which holds only while
            // coordinates have one digit.
            Spot colour = m.spots[chain[0] - '0', chain[2] - '0'];
            // Index i walks the 6 by 6 board as x = i / 6 and y = i % 6; for example, i = 7 is
            // cell 1,1.
            int other = Enumerable.Range(0, 36).First(i => m.spots[i / 6, i % 6] != colour);
            // The path passes through a cell of another colour before the third chain cell. One
            // move and 30 points (ten a dot, as the booster tests also give) show that only the
            // three same-coloured dots are cleared.
            play.Do("drag " + cells[0] + " " + cells[1] + " " + other / 6 + "," + other % 6 + " " + cells[2], "wait 2");
            show = play.Show();
            Assert.Contains("Moves: 19", show);
            Assert.Contains("Score: 30", show);
            Assert.Contains("Goal1Left: 9", show);
            // After the 2-second wait the board has refilled, so no cell is empty and every dot is
            // active again.
            Assert.DoesNotContain(Spot.none, m.spots.Cast<Spot>());
            Assert.All(m.dots.Cast<Dot>(), d => Assert.True(d.gameObject.activeSelf));
        }
    }

    [Fact]
    public void Chains_LineDots()
    {
        using (Play play = new Play())
        {
            play.OpenLevel(1);
            Paint(RedRow);
            LineDot(1, 0, true);
            LineDot(2, 3, true);
            // The chain holds the vertical line dot at 1,0. A second line dot sits at 2,3, off
            // that chain.
            play.Do("drag 0,0 1,0 2,0");
            Assert.Contains("Score: 130", play.Show());
            play.Do("wait 2");
            Paint(RedRow);
            LineDot(0, 0, true);
            LineDot(1, 0, true);
            play.Do("drag 0,0 1,0 2,0");
            // The second round repaints the same colours once the first blast has settled and puts
            // two line dots in the chain. The score rises from 130 to 240, a gain of 110.
            Assert.Contains("Score: 240", play.Show());
        }
    }

    [Fact]
    public void Chains_SixDotsMakeALineDot()
    {
        using (Play play = new Play())
        {
            play.OpenLevel(1);
            Paint("BGBGBG", "RYRYRY", "BGBGBG", "RYRYRY", "BGBGBG", "RRRRRR");
            // Read before the drag, because the clear moves or hides the dots.
            Vector2 sixth = Play.Board.dots[5, 0].transform.localPosition;
            play.Do("drag 0,0 1,0 2,0 3,0 4,0 5,0");
            // One crash effect for each of the six cleared dots.
            Assert.Equal(6, Roots("Crash"));
            Assert.All(Play.Board.dots.Cast<Dot>(), d => Assert.Equal(d.dotEffect.rootScale, d.transform.localScale));
            GameObject rainbow = Player.Roots.Single(g => g.name == "Rainbow(Clone)");
            // The effect starts where the last dot of the chain stood, within 0.2 units.
            Assert.True(Vector2.Distance(sixth, rainbow.transform.localPosition) < 0.2f);
            // Exactly one dot is marked to become the new line dot. After 1.1 seconds it is one,
            // carries an arrow child, and every effect is gone.
            Dot target = Play.Board.dots.Cast<Dot>().Single(d => d.orderLineDot);
            play.Do("wait 1.1");
            Assert.True(target.isLineDot);
            Assert.NotNull(target.GetComponentInChildren<DotArrow>());
            Assert.Equal(0, Roots("Rainbow") + Roots("Crash"));
        }
    }

    [Fact]
    public void Chains_CagesBreakAndIceLosesTheChainLength()
    {
        using (Play play = new Play())
        {
            Open(play, 2);
            MatrixSpots m = Play.Board;
            Assert.Contains("Goal1Left: 4", play.Show());
            // On this 7-row board the sixth string is y = 1, so "GGG" fills 0,1 to 2,1, which the
            // next drag follows and which includes the cage at 1,1.
            Paint("-------", "-------", "-------", "-------", "-------", "GGG----");
            play.Do("drag 0,1 1,1 2,1", "wait 0.5");
            Assert.False(m.cage[1, 1]);
            Assert.True(m.cages[1, 1] == null);
            // Ice count 5 at 3,3. The purple column painted next fills 3,2 to 3,5, so the 3,3 ice
            // is cleared by a chain of four passing through it, and the count is left at 5 - 4 =
            // 1.
            m.cages[3, 3].SetIce(5);
            Paint("-------", "---P---", "---P---", "---P---", "---P---");
            play.Do("drag 3,2 3,3 3,4 3,5", "wait 0.5");
            string show = play.Show();
            Assert.Contains("Goal1Left: 3", show);
            Assert.Contains("Goal2Left: 1", show);
            // Only 3,3 keeps its ice, while the cells on either side are clear.
            Assert.Equal(new[] { false, true, false }, new[] { m.ice[3, 2], m.ice[3, 3], m.ice[3, 4] });
            Assert.Contains("IceNumber: 1", show);
            Assert.DoesNotContain("IceNumber: 3", show);
            // A level with ice and no cage grid: a line blast still hits the ice.
            m.cage = null;
            // Paints 3,6, 4,6 and 4,5 purple. The chain then holds a vertical line dot at 3,6,
            // whose blast runs down column 3 through the ice at 3,3.
            Paint("---PP--", "----P--");
            LineDot(3, 6, true);
            play.Do("drag 4,5 4,6 3,6");
            Assert.False(m.ice[3, 3]);
        }
    }

    [Fact]
    public void Chains_CloudsNextToAClearBreak()
    {
        using (Play play = new Play())
        {
            Open(play, 4);
            MatrixSpots m = Play.Board;
            play.Do("drag " + Play.Chain(3), "wait 2");
            // The three cleared dots stay hidden: the clouds' dots refilled their cells.
            Transform table = GameController.main.tableTfm;
            // Of the 36 cells, 33 dots are active, which is the 36 minus the three cleared.
            Assert.Equal(33, Enumerable.Range(0, table.childCount).Count(i => table.GetChild(i).GetComponent<Dot>() && table.GetChild(i).gameObject.activeSelf));
            // The first column with a cloud on the bottom row. cloudY moves up to 1 when that
            // column's next cell is a cloud too.
            int cloudX = Enumerable.Range(0, 6).First(x => m.clound[x, 0]);
            int cloudY = m.clound[cloudX, 1] ? 1 : 0;
            // Clamping to 0..3 keeps the three red cells inside columns 0 to 5 while still
            // covering cloudX. For example, cloudX = 2 and cloudY = 0 give left = 1, string 4
            // "-RRR--" at y = 1, and the drag 1,1 2,1 3,1 directly above the cloud.
            int left = Mathf.Clamp(cloudX - 1, 0, 3);
            string[] rows = Enumerable.Repeat("------", 6).ToArray();
            rows[4 - cloudY] = new string('-', left) + "RRR" + new string('-', 3 - left);
            Paint(rows);
            play.Do("drag " + left + "," + (cloudY + 1) + " " + (left + 1) + "," + (cloudY + 1) + " " + (left + 2) + "," + (cloudY + 1));
            Assert.False(m.clound[cloudX, cloudY]);
            Assert.True(m.countCloud < 3);
        }
    }

    [Fact]
    public void BoardUpkeep()
    {
        using (Play play = new Play())
        {
            Open(play, 2);
            MatrixSpots m = Play.Board;
            string[] noChain = { "BGBGBGB", "PYPYPYP", "BGBGBGB", "--PYP--", "BGBGBGB", "PYPYPYP", "BGBGBGB" };
            Paint(noChain);
            // With the painted layout no chain of three exists. After 2 seconds one does, so the
            // board was remade.
            Assert.Null(Play.Chain(3));
            play.Do("wait 2");
            Assert.NotNull(Play.Chain(3));
            play.Do("wait 8");
            // By now 10 seconds have passed on this level.
            Assert.Contains("Moves: 1:50", play.Show());
            play.Do("wait 5.8");
            int frames = 0;
            // Steps 0.02 seconds at a time until some dot grows past its rest scale. frames ends
            // at 101 if that never happens, so the range 10 to 99 requires the first grown dot to
            // appear between 0.2 and 2 seconds after the 5.8-second wait.
            while (!m.dots.Cast<Dot>().Any(d => d && d.transform.localScale.x > d.dotEffect.rootScale.x) && frames++ < 100)
            {
                play.Do("wait 0.02");
            }
            Assert.InRange(frames, 10, 99);
            // Board() marks the grown dot with '*'.
            Assert.Contains("*", Session.Board());
        }
    }

    [Fact]
    public void Upkeep_HardItemsFallToTheBottomAndAreCollected()
    {
        using (Play play = new Play())
        {
            Open(play, 3);
            MatrixSpots m = Play.Board;
            // The first column that holds a hard item. Support 2 at x,0 clears that whole column
            // as well as row 0, so the item is collected and the goal drops to 0.
            int x = Enumerable.Range(0, m.LengthX).First(c => Enumerable.Range(0, m.LengthY).Any(y => m.spots[c, y] == Spot.hard1));
            Assert.Contains("Goal1Left: 1", play.Show());
            play.Do("press GameController ButtonSupport2", "drag " + x + ",0", "wait 3");
            Assert.Contains("Goal1Left: 0", play.Show());
            Assert.DoesNotContain(Spot.hard1, m.spots.Cast<Spot>());
        }
    }

    /// <summary>
    /// Holds the pointer down on a dot for a frame, counts the lit cells, then releases there.
    /// </summary>
    private static int Preview(int x, int y)
    {
        Input.SetMouseButton(0, true);
        Play.Board.dots[x, y].SendMessage("OnMouseDown");
        // One step with the button held lets the held booster light its cells before they are
        // counted.
        Player.Step();
        // A renderer counts only if it still exists and is enabled.
        int lit = Play.Board.renderInsideBoxs.Cast<SpriteRenderer>().Count(r => r && r.enabled);
        Input.SetMouseButton(0, false);
        // Releasing and stepping again applies the booster.
        Player.Step();
        return lit;
    }

    [Fact]
    public void Boosters()
    {
        using (Play play = new Play())
        {
            play.OpenLevel(1);
            GameController game = GameController.main;
            play.Do("press GameController ButtonSupport2", "press GameController ButtonSupport1", "wait 0.2");
            // Pressing support 1 after support 2 leaves only item 0 active, with its button raised
            // above support 2's.
            Assert.True(game.moveSupportItem[0].enabled && game.zoomSupportItem[0].enabled);
            Assert.False(game.moveSupportItem[1].enabled || game.zoomSupportItem[1].enabled);
            Assert.True(game.supports[0].transform.localPosition.y > game.supports[1].transform.localPosition.y);
            // Support 1 lights the 3 by 3 block round 2,2, so it scores 9 × 10 = 90, takes no
            // move, and leaves 2 of that booster.
            Assert.Equal(9, Preview(2, 2));
            string show = play.Show();
            Assert.Contains("Score: 90", show);
            Assert.Contains("Moves: 20", show);
            Assert.Contains("Booster1Count: 2", show);
            Assert.False(game.moveSupportItem[0].enabled);
            // A second press of the same support turns it off again, so nothing lights at 0,0.
            play.Do("press GameController ButtonSupport3", "press GameController ButtonSupport3", "wait 0.2");
            Assert.False(game.moveSupportItem[2].enabled);
            Assert.Equal(0, Preview(0, 0));
            play.Restart();
            // The spent booster stays spent after the restart.
            Assert.Contains("boosters 2 3 3 3", play.Show());
        }
    }

    [Fact]
    public void Boosters_RowAndColumnOneDotAndAColour()
    {
        using (Play play = new Play())
        {
            play.OpenLevel(1);
            play.Do("wait 1", "press GameController ButtonSupport2");
            // Row plus column through 0,0 on the 6 by 6 board gives 6 + 6 - 1 = 11 cells, so the
            // score reaches 110.
            Assert.Equal(11, Preview(0, 0));
            Assert.Contains("Score: 110", play.Show());
            play.Do("wait 2", "press GameController ButtonSupport3");
            Assert.Equal(1, Preview(3, 3));
            Assert.Contains("Score: 120", play.Show());
            play.Do("wait 2", "press GameController ButtonSupport4");
            Spot colour = Play.Board.spots[4, 4];
            int count = Play.Board.spots.Cast<Spot>().Count(s => s == colour);
            // The colour booster lights every dot of the chosen dot's colour and scores 10 for
            // each one.
            Assert.Equal(count, Preview(4, 4));
            Assert.Contains("Score: " + (120 + 10 * count), play.Show());
            // Each of the last three supports was used once from a count of 3.
            Assert.Contains("boosters 3 2 2 2", play.Show());
        }
    }

    [Fact]
    public void Boosters_CountTheCloudsTheyBreak()
    {
        using (Play play = new Play())
        {
            Open(play, 4);
            MatrixSpots m = Play.Board;
            play.Do("drag " + Play.Chain(3), "wait 2");
            for (int y = 0; y < 6; y++)
            {
                if (Enumerable.Range(0, 6).Any(x => m.clound[x, y]))
                {
                    // The row is tapped at its first cell without a cloud. First throws if every
                    // cell in the row is a cloud.
                    play.Do("press GameController ButtonSupport2", "drag " + Enumerable.Range(0, 6).First(x => !m.clound[x, y]) + "," + y, "wait 2");
                }
            }
            Assert.DoesNotContain(true, m.clound.Cast<bool>());
            // The first move after a booster skips the spread; the second starts anew.
            play.Do("drag " + Play.Chain(3), "wait 2");
            play.Do("drag " + Play.Chain(3));
            Assert.Equal(3, play.Show().Count(c => c == '~'));
        }
    }

    [Fact]
    public void Target_GoalsAndStars()
    {
        using (Play play = new Play())
        {
            play.OpenLevel(1);
            Target target = GameController.main.target;
            // Adding the 12 greens brings goal 1 to 0. The 20 blues leave goal 2 at 12, and
            // neither call finishes the level.
            Assert.False(target.AddSpot(Spot.green, 12));
            Assert.False(target.AddSpot(Spot.blue, 20));
            Assert.False(target.AddScore(299));
            string show = play.Show();
            Assert.Contains("Goal1Left: 0", show);
            Assert.Contains("Goal2Left: 12", show);
            // Stars step up at 300, 600 and 900 points.
            Assert.Equal('0', target.GetCurrentStar());
            target.AddScore(1);
            Assert.Equal('1', target.GetCurrentStar());
            target.AddScore(300);
            Assert.Equal('2', target.GetCurrentStar());
            target.AddScore(300);
            Assert.Equal('3', target.GetCurrentStar());
            Assert.All(target.imgStars, star => Assert.Equal(Color.white, star.color));
            // The twelfth goal colour completes the last goal, and this call reports the level
            // won.
            Assert.True(target.AddSpot(Spot.red, 12));
        }
        using (Play play = new Play())
        {
            Open(play, 3);
            Target target = GameController.main.target;
            Assert.False(target.UpdateTargetHardItem1(1));
            Assert.False(target.UpdateTargetHardItem2(1));
            Assert.False(target.AddScore(449));
            // Level 3 is won at its 450th point, with both hard-item goals met.
            Assert.True(target.AddScore(1));
        }
    }

    [Fact]
    public void MatrixTransform_FitsAndCentresTheBoard()
    {
        using (Play play = new Play())
        {
            Open(play, 2);
            MatrixTransform t = GameController.main.matrixTransform;
            Dot[,] dots = GameController.main.dots;
            // Seven cells take the span six cells would take at spacing 1.
            Assert.Equal(6f / 7f, t.distance, 4);
            Assert.Equal(0.343f * t.distance, dots[3, 3].transform.localScale.x, 4);
            // The board is centred, so on 7 columns the outer dots sit at -3 and +3 spacings.
            Assert.Equal(-3 * t.distance, dots[0, 0].transform.localPosition.x, 4);
            Assert.Equal(-3 * t.distance, dots[0, 0].transform.localPosition.y, 4);
            Assert.Equal(3 * t.distance, dots[6, 6].transform.localPosition.x, 4);
            Assert.Equal(t.distance, dots[4, 5].transform.localPosition.y - dots[4, 4].transform.localPosition.y, 4);
            play.Do("drag " + Play.Chain(3));
            // After the chain, new dots begin above the top row, which sits at 3 spacings.
            Assert.Contains(dots.Cast<Dot>(), d => d && d.transform.localPosition.y > 3.5f * t.distance);
        }
    }

    [Fact]
    public void LevelFiles_SaveAndLoad()
    {
        string data = Path.Combine(Path.GetTempPath(), "dots-" + Guid.NewGuid().ToString("N"));
        string maps = Path.Combine(data, "Resources", "Maps");
        Directory.CreateDirectory(maps);
        try
        {
            using (Play play = new Play())
            {
                Map level = Map.GetMap("Maps/map3");
                Assert.Equal(7, level.LengthY);
                Assert.Equal(25, level.limitMove);
                // A map that does not exist gives null.
                Assert.Null(Map.GetMap("Maps/map5"));
                Application.dataPath = data;
                Assert.Equal(1, Map.FindNext("Resources/Maps"));
                Map.Save(level, "Resources/Maps");
                Map.Save(level, "Resources/Maps");
                // The two saves write map1 and map2, so the next free number is 3.
                Assert.Equal(3, Map.FindNext("Resources/Maps"));
                File.Delete(Path.Combine(maps, "map1.txt"));
                // Deleting map1 makes 1 the lowest free number again.
                Assert.Equal(1, Map.FindNext("Resources/Maps"));
                Map.Save(level, "Resources/Maps");
                play.OpenLevel(1);
                // Level 1 now loads the map just saved from map3, showing its 25 moves and 7 rows.
                Assert.Contains("Moves: 25", play.Show());
                Assert.Equal(7, Play.Board.LengthY);
            }
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void LineBlastEffect()
    {
        using (Play play = new Play())
        {
            play.OpenLevel(1);
            Paint(RedRow);
            LineDot(1, 0, true);
            play.Do("drag 0,0 1,0 2,0");
            Explosive blast = Player.Roots.Single(g => g.name == "LineBlast(Clone)").GetComponent<Explosive>();
            // A vertical line dot turns the blast a quarter turn about z.
            Assert.Equal(90f, blast.transform.localRotation.eulerAngles.z, 2);
            play.Do("wait 0.1");
            // After 0.1 seconds the circle is part way through fading in, and by 0.3 seconds it is
            // fully opaque.
            Assert.InRange(blast.renderExposiveCircle.color.a, 0.1f, 0.9f);
            play.Do("wait 0.2");
            Assert.True(blast.renderExposiveCircle.color.a >= 1f);
            play.Do("wait 0.15");
            // At 0.45 seconds the line is fading and stretched past 3 units, and by 0.65 seconds
            // the blast has been removed.
            Assert.InRange(blast.renderLine1.color.a, 0.1f, 0.9f);
            Assert.True(blast.explosiveLineTfm.localScale.x > 3f);
            play.Do("wait 0.2");
            Assert.Equal(0, Roots("LineBlast"));
        }
    }

    [Fact]
    public void ThemesAndColours()
    {
        using (Play play = new Play())
        {
            play.OpenLevel(1);
            ColorController colours = ColorController.main;
            // Level 1 uses theme index 5 for the background, the bar colour and the score bar's
            // sprite.
            Assert.Equal(colours.gamePlayBackgroundColors[5], Camera.main.backgroundColor);
            Assert.Equal(colours.gamePlayBarColors[5], Session.Find("TopBar").GetComponent<RawImage>().color);
            Assert.Equal("core_bar_5", Session.Find("ScoreBar").GetComponent<Image>().sprite.name);
            Paint("------", "------", "------", "------", "------", "R-----");
            play.Do("drag 0,0");
            // Colour lists are indexed by Spot value minus one, so red (4) uses entry 3, yellow
            // (6) entry 5 and blue (1) entry 0.
            Assert.Equal(colours.dotNatureColors[3], colours.ringMaterial.color);
            Assert.Equal(colours.dotNatureColors[3], colours.crashMaterial.color);
            colours.SetCrashColor(Spot.yellow);
            Assert.Equal(colours.dotNatureColors[5], colours.crashMaterial.color);
            Assert.Equal(colours.dotNatureColors[3], colours.ringMaterial.color);
            colours.SetCurrentColor(colours.gamePlayBarColors);
            colours.SetColor(Spot.blue);
            // After SetCurrentColor the ring takes its colour from the new list. The colour
            // materials keep the old colours until SetColorMaterials is called.
            Assert.Equal(colours.gamePlayBarColors[0], colours.ringMaterial.color);
            Assert.Equal(colours.dotNatureColors[0], colours.colorMaterials[0].color);
            colours.SetColorMaterials();
            Assert.Equal(colours.gamePlayBarColors[0], colours.colorMaterials[0].color);
        }
    }

    [Fact]
    public void CameraAndTabletScaling()
    {
        using (Play play = new Play())
        {
            play.Do("wait 11", "press Home OnButtonPlay");
            Screen.width = 768;
            Screen.height = 1024;
            play.Do("tap Level1");
            // The screen size is set before the level opens. The camera size becomes 1024 / 768 ×
            // 3.6 = 4.8, and the spacing becomes 780 / 960 = 0.8125.
            Assert.Equal(1024f / 768f * 3.6f, Camera.main.orthographicSize, 3);
            Assert.Equal(780f / 960f, GameController.main.matrixTransform.distance, 3);
            Transform canvas = Session.Find("Canvas").transform;
            Controller.main.ScaleCanvasForTablet(canvas);
            Assert.Equal(Vector3.one, canvas.localScale);
        }
    }

    [Fact]
    public void SoundsAndMusic()
    {
        using (Play play = new Play())
        {
            Open(play, 1);
            AudioSource[] audios = Session.Find("Game").GetComponents<AudioSource>();
            Assert.Equal(16, audios.Length);
            // At the start of the level only the third source plays.
            Assert.Equal(new[] { false, false, true }, audios.Take(3).Select(a => a.isPlaying));
            play.Do("drag " + Play.Chain(3));
            Assert.Equal(1, audios[5].playCount);
            // The same source sounds at least once for each of the three dots.
            Assert.True(audios[11].playCount >= 3);
            play.Do("press GameController ButtonSupport1", "drag 2,2");
            Assert.Equal(1, audios[14].playCount);
            play.Do("press GameController Escape", "tap Level2");
            Assert.Equal(new[] { true, false, false }, audios.Take(3).Select(a => a.isPlaying));
            // Leaving for level 2 switches the first and third sources, and the third was not
            // started again.
            Assert.Equal(1, audios[2].playCount);
        }
    }

    [Fact]
    public void BackStack()
    {
        using (Play play = new Play())
        {
            play.Do("wait 11", "press LuckyWheelPopup SetActive true", "back", "press LuckyWheelPopup SetActive true", "press Home PopupSetting");
            Assert.Contains("popups: LuckyWheelPopup, Setting", play.Show());
            play.Do("back");
            // The added newline lets the check match when the popup list ends the text.
            Assert.Contains("popups: LuckyWheelPopup\n", play.Show() + "\n");
            play.Do("back");
            Assert.Contains("popups: \n", play.Show());
            // Going back with no popup open does not quit.
            Assert.False(Player.HasQuit);
        }
    }

    [Fact]
    public void TestOscillate()
    {
        using (Play play = new Play())
        {
            Transform spinner = Session.Find("Spinner").transform;
            float[] x = new float[3];
            for (int i = 0; i < 3; i++)
            {
                play.Do("wait 1");
                x[i] = spinner.localPosition.x;
            }
            // The spinner moves out to about 10 and back to about 5 over these 3 seconds, and it
            // is gone by 11 seconds.
            Assert.InRange(x[0], 4f, 6f);
            Assert.InRange(x[1], 9.5f, 10f);
            Assert.InRange(x[2], 4f, 6f);
            play.Do("wait 8");
            Assert.Null(Session.Find("Spinner"));
        }
    }
}
