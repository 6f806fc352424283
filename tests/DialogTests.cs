/*
 * Drives the title page's dialogs through the test host: it taps buttons by field name, advances
 * frames so that open and close animations finish, then checks the screen listing, saved
 * preferences and the page's _dialog field. Open taps a title button, runs one second of frames
 * and reads back the dialog the page now holds, so later taps go to that instance. Each test
 * begins with TestGame.Start, and one test restarts midway to check that saved settings come back
 * on load. Other tests cover timing: taps during an open or close animation, a tap on a covered
 * button, and the back button's stack of handlers.
 */
using System.Collections.Generic;
using Noodle.Gdpr.UI;
using UnityEngine;
using Xunit;

public class DialogTests
{
    /// <summary>
    /// Reads a page field by name through TestGame.Get, so the tests can reach private members such
    /// as _dialog. The value is read again on every call, so a closed dialog reads back as null.
    /// </summary>
    private static T Page<T>(string field)
    {
        return TestGame.Get<T>(TestGame.page, field);
    }

    /// <summary>Taps a title button and waits until the dialog it opens has opened.</summary>
    private static Dialog Open(string titleButton)
    {
        TestGame.Tap(Page<FButton>(titleButton));
        // One second covers the open animation. Taps on a dialog that is still opening are ignored
        // (see StrayTapsOnAnOpeningOrClosingDialogAreHarmless), so returning earlier would make
        // the next TapIn do nothing.
        TestGame.Frames(1f);
        return Page<Dialog>("_dialog");
    }

    private static void TapIn(object owner, string button)
    {
        TestGame.Tap(TestGame.Get<FButton>(owner, button));
    }

    private static T Child<T>(FContainer container) where T : FNode
    {
        // Returns the first child of type T in the container's private _childNodes list, or null
        // when none matches, because Find returns null and the as cast keeps it.
        return TestGame.Get<List<FNode>>(container, "_childNodes").Find(node => node is T) as T;
    }


    private static int Count(string text, string part)
    {
        // Counts occurrences by splitting: n occurrences give n + 1 pieces. For example, "a,b,c"
        // split on "," gives 3 pieces, so the count is 2.
        return text.Split(part).Length - 1;
    }

    [Fact]
    public void SettingsTogglesAreSavedAndTakeEffect()
    {
        TestGame.Start();
        Dialog settings = Open("_buttonSettings");
        Assert.IsType<DialogSettings>(settings);

        // One tap each turns music, sound effects and vibration off. The colour taps go next,
        // previous, previous, and the quality button steps once.
        TapIn(settings, "_buttonMusic");
        TapIn(settings, "_buttonSoundFx");
        TapIn(settings, "_buttonVibration");
        TapIn(settings, "_buttonNextSplatterColor");
        TapIn(settings, "_buttonPrevSplatterColor");
        TapIn(settings, "_buttonPrevSplatterColor");
        TapIn(settings, "_buttonNextQuality");

        Assert.False(AudioController.musicEnabled);
        Assert.Equal(0f, AudioController.GetCategoryVolume("Sound FXs"));
        Assert.Equal(45, Application.targetFrameRate);
        // The fallbacks 1 and -1 differ from the expected values, so a key that was never saved
        // fails these checks instead of passing by default.
        Assert.Equal(0, PlayerPrefs.GetInt("Settings_MusicOn", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("Settings_SoundFxOn", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("Settings_VibrationOn", 1));
        // Red, next Green, previous Red, previous wraps round to the last colour.
        Assert.Equal(5, PlayerPrefs.GetInt("Settings_SplatterColor"));
        Assert.Equal((int)QualityLevel.Low, PlayerPrefs.GetInt("Settings_QualityLevel", -1));

        // Restart reloads the game, so these checks show that the saved settings are applied at
        // startup, before the dialog is opened again.
        TestGame.Restart();
        Assert.False(AudioController.musicEnabled);
        Assert.Equal(0f, AudioController.GetCategoryVolume("Sound FXs"));
        Assert.Equal(45, Application.targetFrameRate);
        Open("_buttonSettings");
        string screen = TestGame.screen;
        // Three checkboxes read off, one for each of the three switches turned off above; the
        // colour and quality pickers show their saved choices as labels.
        Assert.Equal(3, Count(screen, "Checkbox_Off"));
        Assert.Contains("\"Rainbow\"", screen);
        Assert.Contains("\"Low\"", screen);
    }

    [Fact]
    public void SettingsAskForConsentAndReportTheUnpaidPurchase()
    {
        TestGame.Start();
        Dialog settings = Open("_buttonSettings");

        // The popup's answer is set beforehand, so the tap resolves at once with tracking refused.
        // The log then shows the limit-tracking call, and the ad SDK's consent becomes
        // non-behavioral.
        GdprConsentPopupWindow.trackingAllowed = false;
        string log = TestGame.Log(() => TapIn(settings, "_buttonGDPR"));
        Assert.Contains("[Gdpr] consent popup", log);
        Assert.Contains("limit tracking True", log);
        Assert.Equal(ChartboostSDK.CBPIDataUseConsent.NoBehavioral, ChartboostSDK.Chartboost.piDataUseConsent);
        // Touch must be enabled again once the popup is answered, which shows that the popup
        // leaves no input blocked behind it.
        Assert.True(FTouchManager.isEnabled);

        TapIn(settings, "_buttonRemoveAds");
        TestGame.Frames(0.5f);
        // The product id of the requested purchase is checked first; the test billing then answers
        // with a cancellation, which the dialog shows next to the store medal sprite.
        Assert.Equal("com.zalmevel.mmmfingers.remove_ads", Billing.lastProductId);
        Assert.Contains("FSprite Medal_Store", TestGame.screen);
        Assert.Contains("\"Purchase cancelled\"", TestGame.screen);

        // The progress indicator, which covers the screen, went with the answer.
        TapIn(settings, "_buttonClose");
        TestGame.Frames(1f);
        // Closing the dialog clears the page's _dialog field, and its title label leaves the
        // listing.
        Assert.Null(Page<Dialog>("_dialog"));
        Assert.DoesNotContain("\"Settings\"", TestGame.screen);
    }

    [Fact]
    public void StatsShowMedalsGraphRecordsRanksShareAndAchievements()
    {
        TestGame.Start();
        Stats stats = Stats.instance;
        // Three recent scores with the index just past them, a record of 300, and two medals set
        // to one. All four medal sprites should show, but only two banners, matching the two
        // medals that were set.
        new uint[] { 120, 300, 80 }.CopyTo(stats.recentScores, 0);
        stats.recentScoreIdx = 3;
        stats.scoreRecord = 300;
        stats.gamesPlayed = 3;
        stats.medalsCollected[Ranks.Bronze] = 1;
        stats.medalsCollected[Ranks.Silver] = 1;

        Dialog dialog = Open("_buttonStats");
        Assert.IsType<DialogStats>(dialog);
        string screen = TestGame.screen;
        foreach (string medal in new[] { "Medal_Bronze", "Medal_Silver", "Medal_Gold", "Medal_Diamond" })
        {
            Assert.Contains("FSprite " + medal + " ", screen);
        }
        Assert.Equal(2, Count(screen, "Medal_Banner "));
        Assert.Contains("\"500\"", screen);
        Assert.Contains("\"300\"", screen);
        Assert.Contains("\"Global rank\"", screen);
        Assert.True(ScoresAndAchievementsManager.instance.globalRank > 0);
        // The label must show the scores manager's rank as text, and that rank must be above zero.
        Assert.Equal(ScoresAndAchievementsManager.instance.globalRank.ToString(), TestGame.Get<FLabel>(dialog, "_labelRankGlobal").text);

        TapIn(dialog, "_buttonShare");
        Assert.Equal(TextManager.GetInstance().GetText("SHARE_TEXT_STATS"), ShareSheet.lastSharedText);
        // Sharing sets skipNextSessionReset, so the trip out to the share sheet keeps the session
        // once when the app returns (see ResultTests).
        Assert.True(stats.skipNextSessionReset);
        TestGame.Frames(1f);

        TapIn(dialog, "_buttonInfo");
        TestGame.Frames(1f);
        // The info button opens the achievements list as a child node of the stats dialog rather
        // than replacing it.
        DialogAchievements achievements = Child<DialogAchievements>(dialog);
        Assert.Contains("\"Achievements\"", TestGame.screen);
        Assert.Contains("FSprite Achievement_Give_Me_A_Hand", TestGame.screen);
        float top = achievements.y;
        // A drag from y 300 to 700 in 20 px steps, one 60 Hz frame each, must move the list by
        // more than 200.
        Host.TouchDown(320f, 300f);
        for (int y = 300; y <= 700; y += 20)
        {
            Host.TouchMove(320f, y);
            Host.Frame(1f / 60f);
        }
        Host.TouchUp();
        TestGame.Frames(1f);
        Assert.True(achievements.y > top + 200f);

        TapIn(achievements, "_buttonClose");
        TestGame.Frames(1f);
        // Closing a child dialog detaches it, so its container becomes null, while the stats
        // dialog stays open until its own close button is tapped.
        Assert.Null(achievements.container);
        TapIn(dialog, "_buttonClose");
        TestGame.Frames(1f);
        Assert.Null(Page<Dialog>("_dialog"));
    }

    [Fact]
    public void CreditsShowTheVersion()
    {
        TestGame.Start();
        Dialog settings = Open("_buttonSettings");
        TapIn(settings, "_buttonCredits");
        TestGame.Frames(1f);

        DialogCredits credits = Child<DialogCredits>(settings);
        Assert.Contains("\"Game design and code\"", TestGame.screen);
        // The version label must match the bundle version, which is read here independently of the
        // dialog.
        Assert.Contains("\"" + new TrackedBundleVersion().current.version + "\"", TestGame.screen);

        TapIn(credits, "_buttonClose");
        TestGame.Frames(1f);
        // Closing the credits leaves the settings dialog showing underneath it.
        Assert.Null(credits.container);
        Assert.DoesNotContain("Game design and code", TestGame.screen);
        Assert.Contains("\"Settings\"", TestGame.screen);
    }

    [Fact]
    public void BackClosesADialogAndOnTheTitleAsksToExit()
    {
        TestGame.Start();
        Open("_buttonStats");
        // The first back closes the open dialog. The second, with no dialog open, asks to exit. No
        // leaves the game running, and Yes requests quit.
        Host.PressBack();
        TestGame.Frames(1f);
        Assert.Null(Page<Dialog>("_dialog"));
        Assert.DoesNotContain("\"Stats\"", TestGame.screen);
        Assert.Contains("Button_Stats", TestGame.screen);

        Host.PressBack();
        TestGame.Frames(1f);
        Dialog exit = Page<Dialog>("_dialog");
        Assert.IsType<DialogYesNo>(exit);
        Assert.Contains("\"Are you sure you want to exit?\"", TestGame.screen);
        TapIn(exit, "_buttonNo");
        TestGame.Frames(1f);
        Assert.Null(Page<Dialog>("_dialog"));
        Assert.False(Host.quitRequested);
        Assert.Contains("\"Touch to start\"", TestGame.screen);

        Host.PressBack();
        TestGame.Frames(1f);
        TapIn(Page<Dialog>("_dialog"), "_buttonYes");
        TestGame.Frames(1f);
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void ATapGoesToTheTopmostButtonOnly()
    {
        TestGame.Start();
        FButton moreGames = Page<FButton>("_buttonMoreGames");

        // A button's touch is not the game's: holding it starts no game.
        string log = TestGame.Log(() =>
        {
            TestGame.Down(moreGames);
            // A 1.5 s hold would start a game on the title, so a state that stays 0 shows the
            // button kept the touch for itself.
            TestGame.Frames(1.5f);
            Host.TouchUp();
            TestGame.Frames(0.1f);
        });
        Assert.Contains("[NoodleNews] show more games", log);
        Assert.Equal(0, TestGame.state);

        // A dialog that has just opened lies over the title's buttons, still sliding away.
        TestGame.Tap(Page<FButton>("_buttonSettings"));
        // No frames pass after the settings tap, so the title button is still on stage, yet the
        // tap must reach the dialog's layer and not open more games.
        Assert.NotNull(moreGames.stage);
        log = TestGame.Log(() => TestGame.Tap(moreGames));
        Assert.DoesNotContain("more games", log);
        Assert.IsType<DialogSettings>(Page<Dialog>("_dialog"));
    }

    [Fact]
    public void StrayTapsOnAnOpeningOrClosingDialogAreHarmless()
    {
        TestGame.Start();
        Host.PressBack();
        TestGame.Frames(0.05f);
        Dialog exit = Page<Dialog>("_dialog");

        // Yes while the dialog opens is ignored.
        TapIn(exit, "_buttonYes");
        TestGame.Frames(1f);
        Assert.False(Host.quitRequested);
        // Assert.Same shows that the dialog was neither closed nor replaced by the ignored tap.
        Assert.Same(exit, Page<Dialog>("_dialog"));

        // No, then Yes while it closes: the first answer stands.
        TapIn(exit, "_buttonNo");
        TapIn(exit, "_buttonYes");
        TestGame.Frames(1f);
        Assert.False(Host.quitRequested);
        Assert.Null(Page<Dialog>("_dialog"));

        Host.PressBack();
        // Back still opens the exit question afterwards, so the ignored taps left no stuck state.
        TestGame.Frames(1f);
        Assert.IsType<DialogYesNo>(Page<Dialog>("_dialog"));
    }

    [Fact]
    public void AnInstantDialogShowsInPlaceOverItsDimLayerOnItsFirstFrame()
    {
        TestGame.Start();
        DialogYesNo dialog = new DialogYesNo("Exit", "Are you sure you want to exit?", "Yes", "No");
        MmmFingersMain.stageGui.AddChild(dialog);
        // Instant skips the animation: after one frame the dialog already sits at x 0, and the dim
        // layer has reached its target alpha.
        dialog.Show(DialogAnimations.Instant);
        TestGame.Frames(1f / 60f);
        Assert.Equal(0f, dialog.x);
        Assert.Equal(TestGame.Get<float>(dialog, "_darkenAlpha"), TestGame.Get<FNode>(dialog, "_darkener").alpha);
    }

    [Fact]
    public void BackRunsTheTopEntryOfTheBackStack()
    {
        TestGame.Start();
        TestGame.Tap(Page<FButton>("_buttonMoreGames"));

        // The more-games entry lies over the title's: the first back only pops it.
        Host.PressBack();
        TestGame.Frames(0.5f);
        Assert.Null(Page<Dialog>("_dialog"));
        Host.PressBack();
        TestGame.Frames(0.5f);
        Assert.IsType<DialogYesNo>(Page<Dialog>("_dialog"));
        Host.PressBack();
        TestGame.Frames(0.5f);
        Assert.Null(Page<Dialog>("_dialog"));

        // In play the title's entry is off the stack: back asks nothing.
        Host.TouchDown(320f, 240f);
        // Two seconds of holding reach state 2, play, where back asks nothing. After the release
        // and three seconds, the title's entry is back on the stack, so back asks again.
        TestGame.Frames(2f);
        Host.PressBack();
        TestGame.Frames(0.5f);
        Assert.Equal(2, TestGame.state);
        Assert.Null(Page<Dialog>("_dialog"));
        Host.TouchUp();
        TestGame.Frames(3f);
        Host.PressBack();
        TestGame.Frames(1f);
        Assert.IsType<DialogYesNo>(Page<Dialog>("_dialog"));
    }
}
