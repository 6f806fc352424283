/*
 * Starting a scene must end on the idle title screen, and a touch must start play with a rising
 * score.
 */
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
        // After the start, the version pref reads 2.
        Assert.Equal(2, PlayerPrefs.GetInt("Last_version_played"));
    }

    [Fact]
    public void ATouchOpensTheMonsterAndTheScoreCountsUp()
    {
        TestGame.Start();

        Host.TouchDown(320f, 60f);
        TestGame.Frames(2f);
        Assert.Equal(2, TestGame.state);
        // After 2 s of touch the page is Playing (2), the monster is off the stage, and the score
        // shows in a label.
        Assert.Null(TestGame.Get<Monster>(TestGame.page, "_monster").stage);
        int score = TestGame.Get<Game>(TestGame.page, "_game").score;
        Assert.True(score > 0);
        Assert.Contains("FLabel \"" + score + "\"", TestGame.screen);
    }
}
