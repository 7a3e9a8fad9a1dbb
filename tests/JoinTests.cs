/*
 * Checks the cloud cells on map 4, which Show marks with '~', and makes CloundSpawn's random
 * choice repeatable by seeding Unity's Random.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JoinTests
{
    [Fact]
    public void CloudsSpreadOnceAfterEachMoveOnCloudMapsOnly()
    {
        using (Play play = new Play())
        {
            BoardTests.Open(play, 4);
            play.Do("drag " + Play.Chain(3));
            // The '~' count grows from 3 to 6 over two moves; on level 1 no clouds appear.
            Assert.Equal(3, play.Show().Count(c => c == '~'));
            play.Do("drag " + Play.Chain(3));
            Assert.Equal(6, play.Show().Count(c => c == '~'));
            play.Do("press GameController Escape", "tap Level1");
            play.Do("drag " + Play.Chain(3));
            Assert.Contains("Moves: 19", play.Show());
            Assert.DoesNotContain("~", play.Show());
        }
    }

    /// <summary>
    /// Seeds Random so that its next Random.Range(0, range) gives value.
    /// </summary>
    private static void Draw(int value, int range)
    {
        // Tries seeds 1, 2, … until the first Range(0, range) returns value, then reseeds with
        // that seed so the next draw repeats it.
        int seed = 0;
        do
        {
            Random.InitState(++seed);
        }
        while (Random.Range(0, range) != value);
        Random.InitState(seed);
    }

    [Fact]
    public void CloudSpreadCountsACellWithTheCloudOnItsRight()
    {
        using (Play play = new Play())
        {
            BoardTests.Open(play, 4);
            MatrixSpots m = Play.Board;
            // With the draw fixed at 5 of 6, the first spawn puts a cloud on (5, 0).
            Draw(5, 6);
            m.CloundSpawn();
            Assert.True(m.clound[5, 0]);
            // Of its free neighbours, (4, 0) and (5, 1), the draw takes the second.
            Draw(1, 2);
            m.CloundSpawn();
            Assert.True(m.clound[5, 1]);
        }
    }
}
