using Noodle;
using UnityEngine;
using Xunit;

public class SocialTests
{
    private static FButton Button(string field)
    {
        return TestGame.Get<FButton>(TestGame.page, field);
    }

    [Fact]
    public void TheShareButtonSharesTheLastScore()
    {
        TestGame.Start();
        // Holding at (320, 60) on the 640 x 960 screen for 2 s and then releasing ends a game, and
        // the following 4 s let the page close back to Idle (0).
        Host.TouchDown(320f, 60f);
        TestGame.Frames(2f);
        Host.TouchUp();
        TestGame.Frames(4f);
        Assert.Equal(0, TestGame.state);
        Assert.True(Stats.instance.scoreLast > 0);

        TestGame.Tap(Button("_buttonShare"));
        // State 5 is Sharing, and a single frame afterwards the page is back in Idle.
        Assert.Equal(5, TestGame.state);
        string score = Stats.instance.scoreLast.ToString("#,##0");
        Assert.Equal(string.Format(TextManager.GetInstance().GetText("SHARE_TEXT_SCORE"), score), ShareSheet.lastSharedText);
        Assert.Contains(score, ShareSheet.lastSharedText);
        Assert.True(Stats.instance.skipNextSessionReset);
        TestGame.Frames(1f);
        Assert.Equal(0, TestGame.state);
    }

    [Fact]
    public void SignInThenTheTrayShowsLeaderboardAndAchievementsAndMoreGamesIsShown()
    {
        const string noAutoSignIn = "Noodle.SocialManager.ignoreGoogleAutoSignInKey";
        TestGame.Reset();
        // The key is set to 1 before the scene exists, so the scene starts signed out; the first
        // tap both signs in and sets the key back to 0.
        PlayerPrefs.SetInt(noAutoSignIn, 1);
        Play.CreateScene();
        TestGame.Frames(3f);
        Assert.False(NoodleSocial.Instance.IsSignedIn());

        TestGame.Tap(Button("_buttonGooglePlay"));
        Assert.True(NoodleSocial.Instance.IsSignedIn());
        Assert.Equal(0, PlayerPrefs.GetInt(noAutoSignIn));
        GooglePlayButtonsTray tray = TestGame.Get<GooglePlayButtonsTray>(TestGame.page, "_googlePlayButtonsTray");
        Assert.Equal(GooglePlayButtonsTrayStates.Closed, tray.state);

        // The tray stays Closed after sign-in; the second tap opens it, and tapping a tray button
        // closes it again.
        TestGame.Tap(Button("_buttonGooglePlay"));
        TestGame.Frames(0.5f);
        Assert.Equal(GooglePlayButtonsTrayStates.Open, tray.state);
        string log = TestGame.Log(() => TestGame.Tap(Button("_buttonLeaderboards")));
        Assert.Contains("[PlayGames] leaderboard screen leaderboard_best_score", log);
        Assert.True(Stats.instance.skipNextSessionReset);
        TestGame.Frames(0.5f);
        Assert.Equal(GooglePlayButtonsTrayStates.Closed, tray.state);

        TestGame.Tap(Button("_buttonGooglePlay"));
        TestGame.Frames(0.5f);
        log = TestGame.Log(() => TestGame.Tap(Button("_buttonAchievements")));
        Assert.Contains("[PlayGames] achievements screen", log);

        log = TestGame.Log(() => TestGame.Tap(Button("_buttonMoreGames")));
        Assert.Contains("[NoodleNews] show more games", log);
    }
}
