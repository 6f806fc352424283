/*
 * Blood splatters are checked from creation in a real game through saving under the "Splatters"
 * PlayerPrefs key, reloading after a restart, ageing by creation time, the replay at game start
 * and the 1001-entry cap. Leaderboard scores and Stats records are checked as the markers the next
 * game places at their score lines. Each test rebuilds all statics through TestGame, so splatters
 * and stats start empty unless the test adds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SplatterTests
{
    [Fact]
    public void SplattersAreSavedAndAfterARestartAgedAndReplayed()
    {
        TestGame.Start();
        Host.TouchDown(320f, 60f);
        TestGame.Frames(1f);
        GameOverTests.HitAGizmo();
        // The list is the same object the game keeps changing, so reading it every frame shows
        // which splatters are active at that moment.
        List<BloodSplatter> hit = TestGame.Get<List<BloodSplatter>>(TestGame.Get<Game>(TestGame.page, "_game"), "_activeSplatters");
        Dictionary<(float, float), float> grownTo = new Dictionary<(float, float), float>();
        // 240 frames at 1/60 s is 4 s, enough for the game to end and close. Each frame overwrites
        // the entry for every active splatter, so the last endSize seen before it leaves the list
        // is what it grew to.
        for (int i = 0; i < 240; i++)
        {
            hit.ForEach(b => grownTo[(b.gameX, b.gameY)] = b.endSize);
            Host.Frame(1f / 60f);
        }
        Assert.Equal(0, TestGame.state);
        List<Splatter> made = Splatters.instance.splatters;
        Assert.NotEmpty(made);
        // The saved JSON carries each splatter's creation time, which the ageing after a restart
        // depends on.
        Assert.Contains("createdOn", PlayerPrefs.GetString("Splatters"));

        TestGame.Restart();
        List<Splatter> loaded = Splatters.instance.splatters;
        // The comparison is ordered, so reloading must keep the saved order as well as each
        // position and type.
        Assert.Equal(made.Select(s => (s.x, s.y, s.type)), loaded.Select(s => (s.x, s.y, s.type)));

        // One splatter made two hours ago fades out when the next game starts; the others stay
        // and come back where they were.
        loaded[0].createdOn = DateTime.Now.AddHours(-2);
        Host.TouchDown(320f, 60f);
        TestGame.Frames(0.3f);
        // Only the back-dated splatter is dropped when the next game starts, so the ageing runs at
        // game start and not at load.
        Assert.Equal(made.Count - 1, Splatters.instance.splatters.Count);
        Assert.All(Splatters.instance.splatters, s => Assert.True(s.alpha > 0.69f));
        Game game = TestGame.Get<Game>(TestGame.page, "_game");
        List<BloodSplatter> shown = TestGame.Get<List<BloodSplatter>>(game, "_activeSplatters");
        // The game Y reached by gizmo creation is a cell index times CELL_HEIGHT. Only saved
        // splatters below it are replayed, and at most 20: with 30 below it, 20 are shown, and
        // with 7, all 7.
        float reached = TestGame.Get<float>(game, "_gizmosCreateUpToCell") * Defines.CELL_HEIGHT;
        Assert.NotEmpty(shown);
        Assert.Equal(Math.Min(20, Splatters.instance.splatters.Count(s => s.y < reached)), shown.Count);
        // Each shown splatter sits at a saved position and is attached to a stage.
        Assert.All(shown, b => Assert.Contains(Splatters.instance.splatters, s => s.x == b.gameX && s.y == b.gameY && b.stage != null));
        // Replayed at the size they grew to when made (a drip made on the game's last frame was
        // not seen growing).
        List<BloodSplatter> seen = shown.FindAll(b => grownTo.ContainsKey((b.gameX, b.gameY)));
        Assert.NotEmpty(seen);
        // The replayed scale must match the recorded grown size to four decimal places.
        Assert.All(seen, b => Assert.Equal(grownTo[(b.gameX, b.gameY)], b.scale, 4));
    }

    [Fact]
    public void LoadedLeaderboardScoresBecomeRemoteMarkersAtTheirScoreLines()
    {
        TestGame.Start();
        Host.TouchDown(320f, 60f);
        TestGame.Frames(1f);
        // Setting the score to 24 just before release makes 24 the reported last score.
        ResultTests.SetScore(24);
        TestGame.Frames(0.05f);
        Host.TouchUp();
        TestGame.Frames(4f);
        Assert.Equal(24u, Stats.instance.scoreLast);

        // The next game loads the reported score (as friend and as global score) and shows it once.
        Host.TouchDown(320f, 60f);
        TestGame.Frames(0.3f);
        Assert.Equal(24, ScoresAndAchievementsManager.instance.friendScores.Single().score);
        Assert.Equal(24, ScoresAndAchievementsManager.instance.globalScores.Single().score);
        Game game = TestGame.Get<Game>(TestGame.page, "_game");
        // Exactly one remote marker exists, even though the score came back both as a friend score
        // and as a global score.
        RemoteScoreMarker marker = TestGame.Get<ObjectPool<RemoteScoreMarker>>(game, "_remoteScoreMarkers").objects.Single();
        Assert.Equal(24 * Defines.CELL_HEIGHT, marker.gameY);
        Assert.NotNull(marker.stage);
        // The marker's name label reads "Player" for the loaded score.
        Assert.Equal("Player", TestGame.Get<FLabel>(marker, "_labelName").text);
    }

    [Fact]
    public void RecordMarkersStandAtTheirScoresAboveTwentyOncePerLine()
    {
        TestGame.Start();
        Stats.instance.scoreRecord = 25;
        Stats.instance.scoreDailyRecord = 25;
        Stats.instance.scoreSessionRecord = 23;
        Stats.instance.scorePrevious = 21;
        Stats.instance.scoreAverage = 20.9f;
        Host.TouchDown(320f, 60f);
        TestGame.Frames(0.3f);

        Game game = TestGame.Get<Game>(TestGame.page, "_game");
        // Level markers are filtered out; the rest are keyed by score line (gameY over
        // CELL_HEIGHT) and sorted by it for an ordered comparison.
        var markers = TestGame.Get<ObjectPool<ScoreMarker>>(game, "_scoreMarkers").objects
            .Where(m => m.type != ScoreMarkerType.Level)
            .Select(m => (m.gameY / Defines.CELL_HEIGHT, m.type, TestGame.Get<FLabelShadow>(m, "_labelSmall").text))
            .OrderBy(m => m.Item1);
        TextManager texts = TextManager.GetInstance();
        Assert.Equal(new[]
        {
            (21f, ScoreMarkerType.Score, texts.GetText("PREVIOUS_SCORE")),
            (23f, ScoreMarkerType.Score, texts.GetText("SESSION_RECORD")),
            (25f, ScoreMarkerType.Record, texts.GetText("NEW_RECORD")),
        }, markers);

        // Once passed, a marker's hue eases to 1 and stays there.
        ScoreMarker passed = TestGame.Get<ObjectPool<ScoreMarker>>(game, "_scoreMarkers").objects.First();
        // Sixty updates of 1/60 s make one second. By then passed is set and _progress has reached
        // exactly 1, not just close to it.
        for (int i = 0; i < 60; i++)
        {
            passed.Update(1f / 60f, 0f, 10000f);
        }
        Assert.True(passed.passed);
        Assert.Equal(1f, TestGame.Get<float>(passed, "_progress"));
    }

    [Fact]
    public void ColourModeFiveColoursASplatterFarLeftToo()
    {
        TestGame.Start();
        // Colour mode 5 must give a colour from SPLATTER_COLORS even for a splatter placed at x =
        // -301.
        Settings.instance.splatterColor = 5;
        Splatters.instance.AddSplatter(-301f, 100f, 0f, 1f, 0.7f, 3);
        Host.TouchDown(320f, 60f);
        TestGame.Frames(0.3f);
        BloodSplatter shown = TestGame.Get<List<BloodSplatter>>(TestGame.Get<Game>(TestGame.page, "_game"), "_activeSplatters").Single();
        Assert.Contains(shown.color, Defines.SPLATTER_COLORS);
    }

    [Fact]
    public void SplattersFadeWithAgeAndGoBelowATenth()
    {
        TestGame.Reset();
        foreach (QualityLevel quality in new[] { QualityLevel.High, QualityLevel.Low })
        {
            Settings.instance.qualityLevel = quality;
            // The age at which a splatter is gone is 1800 s at High quality and 300 s at Low.
            double maxAge = quality == QualityLevel.High ? 1800 : 300;
            Splatters splatters = Splatters.instance;
            splatters.splatters.Clear();
            foreach (double part in new[] { 0.0, 0.5, 0.9, 0.97 })
            {
                splatters.AddSplatter(0f, 0f, 0f, 1f, 0.7f, 1);
                // The creation time is overwritten after adding, so each splatter is a set
                // fraction of the maximum age old when AgeSplatters runs.
                splatters.splatters[splatters.splatters.Count - 1].createdOn = DateTime.Now.AddSeconds(-part * maxAge);
            }
            splatters.AgeSplatters();
            // alpha = 0.7 * (1 - age^3): 0.7, 0.6125, 0.1897; 0.97 of the age gives 0.061, gone.
            Assert.Equal(new[] { 0.7f, 0.6125f, 0.1897f }, splatters.splatters.Select(s => s.alpha), new AlphaComparer());
        }
    }

    [Fact]
    public void OverAThousandSplattersTheOldestGoesFirst()
    {
        TestGame.Reset();
        Splatters splatters = Splatters.instance;
        DateTime now = DateTime.Now;
        for (int i = 0; i < 1001; i++)
        {
            splatters.AddSplatter(i, 0f, 0f, 1f, 0.7f, 1);
            // x equals the insertion index, and creation times rise with it, so x identifies each
            // entry.
            splatters.splatters[i].createdOn = now.AddSeconds(i);
        }
        // Loaded data need not be in order: the oldest sits in the middle.
        splatters.splatters[500].createdOn = now.AddDays(-1);

        splatters.AddSplatter(2000f, 0f, 0f, 1f, 0.7f, 1);
        Assert.Equal(1001, splatters.splatters.Count);
        // Adding a splatter when 1001 are held removes the one with the earliest createdOn (x =
        // 500), not the first in the list (x = 0), and appends the new one.
        Assert.DoesNotContain(splatters.splatters, s => s.x == 500f);
        Assert.Contains(splatters.splatters, s => s.x == 0f);
        Assert.Equal(2000f, splatters.splatters.Last().x);
    }

    [Fact]
    public void SplattersRoundTripThroughJsonAndACorruptSaveLoadsNone()
    {
        TestGame.Reset();
        Splatters.instance.AddSplatter(12.5f, 3400f, 271f, 1.2f, 0.7f, 4);
        Splatter saved = Splatters.instance.splatters[0];
        Splatters.instance.Save();

        Splatters.instance.Load();
        Splatter loaded = Splatters.instance.splatters.Single();
        // All seven fields survive Save and Load, including createdOn exactly.
        Assert.Equal((saved.x, saved.y, saved.rotation, saved.size, saved.alpha, saved.type, saved.createdOn),
            (loaded.x, loaded.y, loaded.rotation, loaded.size, loaded.alpha, loaded.type, loaded.createdOn));

        // A truncated JSON save makes Load end with an empty list, and the test goes on, so Load
        // does not throw.
        PlayerPrefs.SetString("Splatters", "{\"splatters\":[{\"x\":");
        Splatters.instance.Load();
        Assert.Empty(Splatters.instance.splatters);
    }

    private class AlphaComparer : IEqualityComparer<float>
    {
        public bool Equals(float a, float b)
        {
            // Equality within 0.002; the constant hash leaves the decision to Equals.
            return Math.Abs(a - b) < 0.002f;
        }

        public int GetHashCode(float value)
        {
            return 0;
        }
    }

}
