using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void TitleStarts()
    {
        Title();
        Assert.Empty(UnityEngine.Host.errors);
        Play("Seven Rounds");
        Assert.Equal("Bullets: 7", Shown<UnityEngine.UI.Text>("Rounds").text);
    }
}
