using Xunit;

public class Smoke
{
    [Fact]
    public void ChainClears()
    {
        using (Play play = new Play())
        {
            play.OpenLevel(1);
            string chain = Play.Chain(3);
            play.Do("drag " + chain);
            Assert.Contains("Moves: 19", play.Show());
        }
    }
}
