/*
 * Plays games through the test host by touching down, advancing frames, and moving or lifting the
 * finger, then checks the state number, the screen listing, Stats fields and their PlayerPrefs
 * keys. The tests cover the ways a game ends (a hit, a long lift, a jump of the finger) and the
 * tutorial hand and warning that follow. HitAGizmo needs a game already in play. Shown is also
 * used by ResultTests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameOverTests
{
    [Fact]
    public void AHitEndsTheGameWithSplatterFlashShakeAndReport()
    {
        TestGame.Start();
        Settings.instance.vibrationOn = true;
        Host.TouchDown(320f, 60f);
        TestGame.Frames(1f);

        // The hit leaves a splatter, a white flash on the Transition stage, a shaken background
        // and one vibration; half a second later the game is slowed and the state is 4.
        Game game = HitAGizmo();
        Assert.True(Splatters.instance.splatters.Count >= 1);
        Assert.Contains("Futile_White", Shown("Transition"));
        Assert.True(MmmFingersMain.stageBackground.x != 0f || MmmFingersMain.stageBackground.y != 0f);
        Assert.Equal(1, Handheld.vibrateCount);
        TestGame.Frames(0.5f);
        Assert.True(TestGame.Get<float>(game, "_slowdown") < 1f);
        Assert.Equal(4, TestGame.state);

        // Three more seconds return the game to state 0 with the monster closed. The bite is
        // counted both in Stats and in PlayerPrefs, and the last score reaches the platform's
        // score store.
        TestGame.Frames(3f);
        Assert.Equal(0, TestGame.state);
        Assert.Equal(MonsterStates.Closed, TestGame.Get<Monster>(TestGame.page, "_monster").state);
        Assert.DoesNotContain("Futile_White", Shown("Transition"));
        Assert.Equal(1u, Stats.instance.gameOverBitten);
        Assert.Equal(1, PlayerPrefs.GetInt("Stats_GameOverBitten"));
        Assert.Equal(0, PlayerPrefs.GetInt("Stats_GameOverReleased"));
        Assert.True(Stats.instance.scoreLast > 0);
        Assert.Contains(Stats.instance.scoreLast, GooglePlayGames.PlayGamesPlatform.scores.Values);

        // Vibration off: the next hit does not vibrate.
        Settings.instance.vibrationOn = false;
        Host.TouchUp();
        Host.TouchDown(320f, 60f);
        TestGame.Frames(2f);
        Assert.Equal(2, TestGame.state);
        HitAGizmo();
        // The count stays at 1 after the second hit because vibration was switched off.
        Assert.Equal(1, Handheld.vibrateCount);
    }

    [Fact]
    public void AJumpOfTheFingerEndsTheGameAndWarnsNextTime()
    {
        TestGame.Start();
        Host.TouchDown(160f, 60f);
        TestGame.Frames(1f);
        Assert.Equal(2, TestGame.state);

        // Lifted and put down again 25 px away, within the release grace.
        Host.TouchUp();
        TestGame.Frames(0.05f);
        Host.TouchDown(185f, 60f);
        TestGame.Frames(0.05f);
        // A retouch 25 px away counts as a jump and ends the game at once, unlike the 15 px
        // retouch in the next test, which keeps playing. The release warning is set and saved for
        // the next game.
        Assert.Equal(4, TestGame.state);
        Assert.True(TestGame.Get<Game>(TestGame.page, "_game").gameOver);
        Assert.True(Stats.instance.showReleaseWarning);
        Assert.Equal(1, PlayerPrefs.GetInt("Stats_ShowReleaseWarning"));
    }

    [Fact]
    public void AGameOpenedWithNoFingerShowsTheHandUntilATouchAndTheWarningAfterARelease()
    {
        TestGame.Start();
        TutorialHand hand = TestGame.Get<TutorialHand>(TestGame.page, "_tutorialHand");
        TutorialWarning warning = TestGame.Get<TutorialWarning>(TestGame.page, "_tutorialWarning");
        Game game = TestGame.Get<Game>(TestGame.page, "_game");
        Host.TouchDown(320f, 60f);
        TestGame.Frames(0.2f);
        Host.TouchUp();
        TestGame.Frames(2f);
        // A short touch opens a game, and lifting leaves it waiting in state 3: the hand shows,
        // the warning does not, and the game is paused until a touch.
        Assert.Equal(3, TestGame.state);
        Assert.Contains(" Hand at", Shown("Gui"));
        Assert.Null(warning.stage);
        Assert.True(game.paused);

        Host.TouchDown(320f, 60f);
        TestGame.Frames(0.5f);
        Assert.Equal(2, TestGame.state);
        Assert.False(game.paused);
        Assert.Null(hand.stage);

        // Lost by letting go: the next game opened with no finger shows the warning, once.
        Host.TouchUp();
        TestGame.Frames(4f);
        Assert.Equal(0, TestGame.state);
        Host.TouchDown(320f, 60f);
        TestGame.Frames(0.2f);
        Host.TouchUp();
        TestGame.Frames(1f);
        Assert.Equal(3, TestGame.state);
        Assert.NotNull(hand.stage);
        Assert.Contains("Warning_Top_Dont_Let_Go", Shown("Gui"));
        // Showing the warning clears the saved flag, so it appears only once.
        Assert.Equal(0, PlayerPrefs.GetInt("Stats_ShowReleaseWarning"));
    }

    [Fact]
    public void AShortLiftWithANearRetouchKeepsPlayingAndALongerOneEndsIt()
    {
        TestGame.Start();
        Host.TouchDown(160f, 60f);
        TestGame.Frames(1f);

        Host.TouchUp();
        // A 0.2 s lift with a retouch 15 px away stays within the grace. The second lift, with no
        // retouch, survives 0.2 s but not 0.3 s.
        TestGame.Frames(0.2f);
        Host.TouchDown(175f, 60f);
        TestGame.Frames(0.5f);
        Assert.Equal(2, TestGame.state);
        Assert.False(Stats.instance.showReleaseWarning);

        Host.TouchUp();
        TestGame.Frames(0.2f);
        Assert.Equal(2, TestGame.state);
        TestGame.Frames(0.1f);
        Assert.Equal(4, TestGame.state);
        Assert.Equal(1u, Stats.instance.gameOverReleased);
    }

    [Fact]
    public void LeftOnlyPlayIsCountedUntilTheFingerCrossesOrFiveHundred()
    {
        TestGame.Start();
        Host.TouchDown(100f, 60f);
        TestGame.Frames(1.5f);
        Game game = TestGame.Get<Game>(TestGame.page, "_game");
        Assert.True(game.score > 0);
        // At x 100 the finger stays on the left half, so the left-only score follows the game
        // score and also sets the record.
        Assert.Equal((uint)game.score, Stats.instance.scoreLeftOnlyGame);
        Assert.Equal(Stats.instance.scoreLeftOnlyGame, Stats.instance.scoreLeftOnlyRecord);

        // Once on the right half, the count stops for the game, also when the finger comes back.
        Host.TouchMove(500f, 60f);
        TestGame.Frames(0.1f);
        uint leftOnly = Stats.instance.scoreLeftOnlyGame;
        Host.TouchMove(100f, 60f);
        TestGame.Frames(0.5f);
        Assert.True(game.score > leftOnly);
        Assert.Equal(leftOnly, Stats.instance.scoreLeftOnlyGame);

        // Next game kept left: the guide line shows, and the count stops at 500.
        Host.TouchUp();
        TestGame.Frames(4f);
        Host.TouchDown(100f, 60f);
        TestGame.Frames(1f);
        FSprite line = TestGame.Get<FSprite>(TestGame.page, "_line");
        ResultTests.SetScore(510);
        TestGame.Frames(0.05f);
        // Once past 500, the count keeps the value it reached but no longer follows the score, and
        // the guide line leaves the stage.
        Assert.Equal(510u, Stats.instance.scoreLeftOnlyGame);
        Assert.NotNull(line.stage);
        ResultTests.SetScore(520);
        TestGame.Frames(0.5f);
        Assert.Equal(510u, Stats.instance.scoreLeftOnlyGame);
        Assert.Equal(510u, Stats.instance.scoreLeftOnlyRecord);
        Assert.Null(line.stage);
    }

    /// <summary>
    /// Moves the finger onto a saw, blade or block on screen each frame until the game registers a hit.
    /// </summary>
    internal static Game HitAGizmo()
    {
        Game game = TestGame.Get<Game>(TestGame.page, "_game");
        List<Gizmo> gizmos = TestGame.Get<List<Gizmo>>(game, "_activeGizmos");
        // Up to 600 frames (ten seconds at 60 Hz). Each frame, the finger jumps to the first
        // non-path gizmo within 280 by 400 of the centre, shifted by 320 and 480 from centre-based
        // global coordinates to touch coordinates.
        for (int i = 0; i < 600 && !game.gameOver; i++)
        {
            foreach (Gizmo gizmo in gizmos)
            {
                Vector2 p = gizmo.LocalToGlobal(Vector2.zero);
                if (gizmo.type != GizmoTypes.Path && Mathf.Abs(p.x) < 280f && Mathf.Abs(p.y) < 400f)
                {
                    Host.TouchMove(p.x + 320f, p.y + 480f);
                    break;
                }
            }
            Host.Frame(1f / 60f);
        }
        // This fails if the game ended without a hit or the frames ran out without one.
        Assert.True(game.gameOverByHit);
        return game;
    }

    /// <summary>What one stage shows, from the screen listing.</summary>
    internal static string Shown(string stage)
    {
        string screen = TestGame.screen;
        // Slices the listing from the stage's header line to the next line starting with "stage ",
        // or to the end for the last stage. For example, with Gui followed by Transition,
        // Shown("Gui") stops where the Transition header begins.
        int start = screen.IndexOf(" " + stage + "\n");
        int end = screen.IndexOf("\nstage ", start);
        return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
    }
}
