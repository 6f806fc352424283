using System.Reflection;
using UnityEngine;
using Xunit;

public class ResultTests
{
    [Fact]
    public void AMedalScoreStaysOnTheTitleWithBlinkingRecordBouncingShareAndStatsDialog()
    {
        TestGame.Start();
        PlayToScore(Medal.scoreForRank[Ranks.Bronze] + 10);
        TestGame.Frames(3f);
        PageGame page = TestGame.page;
        Monster monster = TestGame.Get<Monster>(page, "_monster");

        Assert.Equal(0, TestGame.state);
        Assert.Equal(MonsterStates.Closed, monster.state);
        string score = (Medal.scoreForRank[Ranks.Bronze] + 10).ToString("#,##0");
        Assert.Equal(score, TestGame.Get<FLabel>(page, "_labelScore").text);
        Assert.Contains("\"" + score + "\"", TestGame.screen);
        Assert.NotNull(monster.medal);
        Assert.Contains("Medal_Bronze", GameOverTests.Shown("Monster"));

        // The record text blinks and the share button swells and rests.
        FLabel record = TestGame.Get<FLabel>(monster, "_labelRecord");
        FButtonScale share = TestGame.Get<FButtonScale>(page, "_buttonShare");
        bool shown = false, hidden = false, swollen = false;
        for (int i = 0; i < 60; i++)
        {
            TestGame.Frames(1f / 60f);
            shown |= record.isVisible;
            hidden |= !record.isVisible;
            swollen |= share.scale > 1.05f;
        }
        Assert.True(shown && hidden && swollen);

        // The stats tray reports the completion that the first game brought.
        Assert.NotEqual(TrayStates.Idle, TestGame.Get<Tray>(page, "_statsTray").state);
        Assert.Equal(LocalAchievements.instance.CalcCompletion(), Stats.instance.lastReportedCompletionPercentage);
        Assert.True(Stats.instance.lastReportedCompletionPercentage > 0f);

        TestGame.Tap(TestGame.Get<FButtonScale>(page, "_buttonMedal"));
        Assert.IsType<DialogStats>(TestGame.Get<Dialog>(page, "_dialog"));
        Assert.NotNull(TestGame.Get<Dialog>(page, "_dialog").stage);
    }

    [Fact]
    public void AScoreBelowAnyRankGivesNoMedalAndNoRecordBlinkAfterABetterOne()
    {
        TestGame.Start();
        PlayToScore(Medal.scoreForRank[Ranks.Bronze] - 1);
        TestGame.Frames(3f);
        Monster monster = TestGame.Get<Monster>(TestGame.page, "_monster");
        Assert.Null(monster.medal);
        Assert.True(monster.blinkRecordText);
        Assert.Equal(-10000f, TestGame.Get<FButtonScale>(TestGame.page, "_buttonMedal").x);

        PlayToScore(100);
        TestGame.Frames(3f);
        Assert.False(monster.blinkRecordText);
        Assert.Equal(1f, TestGame.Get<FButtonScale>(TestGame.page, "_buttonShare").scale);

        // A game that ends while the shown score is still counting up saves the game's score.
        Host.TouchDown(320f, 60f);
        TestGame.Frames(1f);
        SetScore(300, 100);
        Host.TouchUp();
        TestGame.Frames(0.5f);
        Assert.Equal(4, TestGame.state);
        Assert.True(Stats.instance.scoreLast >= 300);
        Assert.Equal((uint)TestGame.Get<Game>(TestGame.page, "_game").score, Stats.instance.scoreLast);
        Assert.Equal(Stats.instance.scoreLast.ToString("#,##0"), TestGame.Get<FLabel>(TestGame.page, "_labelScore").text);
    }

    [Fact]
    public void PausingDuringPlayEndsTheGameAndResumingStartsANewSession()
    {
        TestGame.Start();
        Host.TouchDown(320f, 60f);
        TestGame.Frames(1f);
        Assert.Equal(2, TestGame.state);

        // No frames run while the app is away.
        Host.Pause(true);
        Host.Pause(false);
        TestGame.Frames(0.1f);
        Assert.Equal(4, TestGame.state);
        Assert.Equal(1u, Stats.instance.gameOverReleased);
        uint score = Stats.instance.scoreLast;
        Assert.True(score > 0);
        Assert.Equal(score, Stats.instance.scoreSessionRecord);

        // A trip out of the app that asked to keep the session keeps it once.
        Stats.instance.skipNextSessionReset = true;
        Host.Pause(true);
        Host.Pause(false);
        Assert.Equal(score, Stats.instance.scoreSessionRecord);
        Host.Pause(true);
        Host.Pause(false);
        Assert.Equal(0u, Stats.instance.scoreSessionRecord);
        Assert.Equal(score, Stats.instance.scoreRecord);
    }

    /// <summary>
    /// From the title: a finger down starts a game, the game's score is set to the given value
    /// (as if the finger had come that far), then the finger lets go.
    /// </summary>
    private static void PlayToScore(int score)
    {
        Host.TouchDown(320f, 60f);
        TestGame.Frames(1f);
        Assert.Equal(2, TestGame.state);
        SetScore(score);
        TestGame.Frames(0.05f);
        Host.TouchUp();
        TestGame.Frames(0.5f);
        Assert.Equal((uint)score, Stats.instance.scoreLast);
    }

    /// <summary>
    /// Sets the running game's score, as if the finger had come that far; the shown score is behind
    /// it by the given amount (one by default, so that the next frame counts it up to the label).
    /// </summary>
    internal static void SetScore(int score, int behind = 1)
    {
        typeof(Game).GetField("_score", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(TestGame.Get<Game>(TestGame.page, "_game"), (float)score);
        typeof(PageGame).GetField("_score", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(TestGame.page, score - behind);
    }
}
