using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingGivesWayToTheTitle()
    {
        TestGame.Start();

        Assert.Equal(0, TestGame.state);
        Assert.Equal(MonsterStates.Closed, TestGame.Get<Monster>(TestGame.page, "_monster").state);
        Assert.Contains("\"Touch to start\"", TestGame.screen);
        Assert.Contains("Button_Settings", TestGame.screen);
        Assert.Equal(2, PlayerPrefs.GetInt("Last_version_played"));
    }

    [Fact]
    public void ATouchStartsAGameAndAReleaseEndsIt()
    {
        TestGame.Start();

        Host.TouchDown(320f, 240f);
        TestGame.Frames(4f);
        Assert.Equal(2, TestGame.state);
        Assert.True(TestGame.Get<Game>(TestGame.page, "_game").score > 0);

        Host.TouchUp();
        TestGame.Frames(4f);
        Assert.Equal(0, TestGame.state);
        Assert.Equal(1u, Stats.instance.gamesPlayed);
        Assert.Equal(1u, Stats.instance.gameOverReleased);
    }
}
