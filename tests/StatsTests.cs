/*
 * Most tests build Stats changes by hand with EndGame, which copies what the game does at game
 * over. SetDay writes the private day field by reflection to force a new day. The save tests rely
 * on TestGame.Reset giving each test its own PLAYERPREFS_PATH file: they put the old path back
 * after a second Reset so Load reads what Save wrote, and they delete the file at the end.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Stats: records and their daily and session resets, the average, the recent scores, ranks, the
/// saved data, and the loading page's reset of data saved below version 2.
/// </summary>
public class StatsTests
{
    /// <summary>
    /// The day is an int such as 20000101; writing an old one makes the next UpdateRecords treat
    /// the game as played on a new day.
    /// </summary>
    private static void SetDay(Stats stats, int day)
    {
        typeof(Stats).GetField("_dailyRecordDay", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(stats, day);
    }

    // A game that ended with the score, as PageGame.HandleGameOver records it.
    private static void EndGame(Stats stats, uint score)
    {
        stats.gamesPlayed += 1;
        // scorePrevious has to take scoreLast before scoreLast is overwritten, or both would hold
        // the new score.
        stats.scorePrevious = stats.scoreLast;
        stats.scoreLast = score;
        stats.UpdateAverage();
        stats.UpdateRecords();
    }

    [Fact]
    public void RecordsKeepTheBestAndTheDailyRecordStartsAgainOnANewDay()
    {
        TestGame.Start();
        Stats stats = Stats.instance;
        stats.Reset();
        EndGame(stats, 300);
        EndGame(stats, 200);
        Assert.Equal(300u, stats.scoreRecord);
        Assert.Equal(300u, stats.scoreDailyRecord);
        Assert.Equal(300u, stats.scoreSessionRecord);
        Assert.Equal(300u, stats.scorePrevious);
        // The total is the sum of both games, 300 + 200.
        Assert.Equal(500ul, stats.scoreTotal);

        // A new day: the daily record starts from this game's score, the others stay.
        SetDay(stats, 20000101);
        EndGame(stats, 100);
        Assert.Equal(100u, stats.scoreDailyRecord);
        Assert.Equal(300u, stats.scoreRecord);
        Assert.Equal(300u, stats.scoreSessionRecord);
    }

    [Fact]
    public void TheAverageAndTheLastTwentyScores()
    {
        TestGame.Start();
        Stats stats = Stats.instance;
        stats.Reset();
        for (uint score = 1; score <= 25; score++)
        {
            EndGame(stats, score * 10);
        }
        // The mean of 10..250.
        Assert.Equal(130f, stats.scoreAverage, 3);
        // The oldest first; the first five have dropped off.
        Assert.Equal(20, stats.recentScoreIdx);
        for (int i = 0; i < 20; i++)
        {
            // Slot i holds the (i + 6)th score, so slot 0 is 60 and slot 19 is 250.
            Assert.Equal((uint)(i + 6) * 10, stats.recentScores[i]);
        }
    }

    [Fact]
    public void RanksFollowTheMedalScoresAndRankStatesTheMedalsCollected()
    {
        TestGame.Start();
        Stats stats = Stats.instance;
        stats.Reset();
        // A score of 0 is below every medal and gives rank -1.
        Assert.Equal(-1, stats.DetermineRankFromScore(0));
        for (int rank = 0; rank < Ranks.NrOfRanks; rank++)
        {
            uint score = (uint)Medal.scoreForRank[rank];
            // One point under a rank's medal score still gives the rank below it.
            Assert.Equal(rank - 1, stats.DetermineRankFromScore(score - 1));
            Assert.Equal(rank, stats.DetermineRankFromScore(score));
        }
        Assert.Equal(Ranks.NrOfRanks - 1, stats.DetermineRankFromScore(uint.MaxValue));

        // A game's medal counts for the highest rank its score reaches.
        EndGame(stats, (uint)Medal.scoreForRank[Ranks.Gold]);
        // Only the slot for the highest rank reached counts up; the lower ranks' slots stay 0.
        Assert.Equal(new uint[] { 0, 0, 1, 0 }, stats.medalsCollected);

        Assert.Equal(Rank_States.None, stats.DetermineRankState(Ranks.Bronze));
        for (int state = 0; state < Rank_States.NrOfRankStates; state++)
        {
            // One medal short of a threshold gives the state below it, and reaching the threshold
            // gives that state.
            stats.medalsCollected[Ranks.Silver] = (uint)Medal.rankStatesValues[state] - 1;
            Assert.Equal(state - 1, stats.DetermineRankState(Ranks.Silver));
            stats.medalsCollected[Ranks.Silver] = (uint)Medal.rankStatesValues[state];
            Assert.Equal(state, stats.DetermineRankState(Ranks.Silver));
        }
    }

    [Fact]
    public void WhatIsSavedIsLoadedBack()
    {
        TestGame.Reset();
        // The path is kept because the second Reset points PlayerPrefs at a new file.
        string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
        Stats stats = Stats.instance;
        EndGame(stats, 700);
        EndGame(stats, 300);
        // Five billion is above uint's range, so this checks that the total is stored as a 64-bit
        // value.
        stats.scoreTotal = 5000000000ul;
        stats.scoreLeftOnlyRecord = 40;
        stats.gameOverReleased = 1;
        stats.gameOverBitten = 1;
        stats.showReleaseWarning = true;
        stats.dontMoveRecord = 2.5f;
        stats.lastReportedFriendRank = 3;
        stats.lastReportedGlobalRank = 1234;
        stats.lastReportedCompletionPercentage = 0.4f;
        stats.Save();

        TestGame.Reset();
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
        Stats loaded = Stats.instance;
        loaded.Load();
        Assert.Equal(700u, loaded.scoreRecord);
        Assert.Equal(700u, loaded.scoreDailyRecord);
        Assert.Equal(700u, loaded.scorePrevious);
        Assert.Equal(300u, loaded.scoreLast);
        // The average of 700 and 300 is 500.
        Assert.Equal(500f, loaded.scoreAverage);
        Assert.Equal(5000000000ul, loaded.scoreTotal);
        Assert.Equal(40u, loaded.scoreLeftOnlyRecord);
        Assert.Equal(2u, loaded.gamesPlayed);
        Assert.Equal(1u, loaded.gameOverReleased);
        Assert.Equal(1u, loaded.gameOverBitten);
        Assert.Equal(2, loaded.recentScoreIdx);
        Assert.Equal(new uint[] { 700, 300 }, loaded.recentScores[..2]);
        Assert.Equal(stats.medalsCollected, loaded.medalsCollected);
        Assert.True(loaded.showReleaseWarning);
        Assert.Equal(2.5f, loaded.dontMoveRecord);
        Assert.Equal(3, loaded.lastReportedFriendRank);
        Assert.Equal(1234, loaded.lastReportedGlobalRank);
        Assert.Equal(0.4f, loaded.lastReportedCompletionPercentage);
        // The session record lives in memory only.
        Assert.Equal(0u, loaded.scoreSessionRecord);
        File.Delete(prefs);
    }

    [Fact]
    public void DataSavedBelowVersionTwoIsClearedAtStartAndLaterDataKept()
    {
        foreach (int version in new[] { 1, 2 })
        {
            TestGame.Reset();
            string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            // A day long past: the daily record of a kept file starts again.
            File.WriteAllText(prefs, "i\tLast_version_played\t" + version + "\n" +
                "i\tStats_ScoreRecord\t800\ni\tStats_ScoreDailyRecord\t800\ni\tStats_DailyRecordDay\t20000101\n" +
                "i\tStats_GamesPlayed\t4\ns\tStats_RecentScores\t800,20\n");
            // The scene is created directly: TestGame.Start would call Reset and replace the file
            // just written.
            Play.CreateScene();
            TestGame.Frames(3f);

            Assert.Equal(0, TestGame.state);
            Assert.Equal(2, PlayerPrefs.GetInt("Last_version_played"));
            // Version 1 data is cleared to zero, while version 2 data keeps its record of 800, its
            // 4 games and its 2 recent scores.
            uint record = version < 2 ? 0u : 800u;
            Assert.Equal(record, Stats.instance.scoreRecord);
            Assert.Equal(version < 2 ? 0u : 4u, Stats.instance.gamesPlayed);
            Assert.Equal(version < 2 ? 0 : 2, Stats.instance.recentScoreIdx);
            Assert.Equal(0u, Stats.instance.scoreDailyRecord);
            // What was cleared is saved cleared.
            Assert.Equal((int)record, PlayerPrefs.GetInt("Stats_ScoreRecord"));
            File.Delete(prefs);
        }
    }
}
