/*
 * Holds the player's score statistics as one lazily created instance, saved to and loaded from
 * PlayerPrefs under keys that start with "Stats_". At the end of a game, callers set scoreLast and
 * gamesPlayed, then UpdateRecords folds the score into the records, the total, the recent-score
 * window and the medal counts, and UpdateAverage folds it into the mean. The daily record is tied
 * to a day stamp; Load, ResetSession and UpdateRecords each call CheckDay before using it, so a
 * stale day clears it. The constructor only calls Reset, so saved values appear only after Load.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's statistics, kept in PlayerPrefs. The session record and the per-game values live
/// in memory only.
/// </summary>
public class Stats
{
    private const int _nrOfRecentScores = 20;

    private static Stats _instance;

    public uint scoreRecord;
    public uint scoreDailyRecord;
    public uint scoreSessionRecord;
    public uint scorePrevious;
    public uint scoreLast;
    public float scoreAverage;
    /// <summary>
    /// A ulong does not fit PlayerPrefs' int, so Save and Load carry it as a decimal string.
    /// </summary>
    public ulong scoreTotal;
    public uint scoreLeftOnlyGame;
    public uint scoreLeftOnlyRecord;
    public uint gamesPlayed;
    public uint gameOverReleased;
    public uint gameOverBitten;
    /// <summary>
    /// The last scores, oldest first; recentScoreIdx is the number held. When full, the oldest
    /// drops off the front.
    /// </summary>
    public uint[] recentScores;
    /// <summary>
    /// Also the slot the next score is written to. Save stores only this many entries, so
    /// LoadArray's count restores it.
    /// </summary>
    public int recentScoreIdx;
    /// <summary>
    /// Games whose score reached each rank, indexed by rank.
    /// </summary>
    public uint[] medalsCollected;
    public bool showReleaseWarning;
    public bool skipNextSessionReset;
    public float dontMoveTime;
    public float dontMoveRecord;
    public int lastReportedFriendRank;
    public int lastReportedGlobalRank;
    public float lastReportedCompletionPercentage;

    /// <summary>
    /// The day (yyyyMMdd) that scoreDailyRecord belongs to.
    /// </summary>
    private int _dailyRecordDay;

    /// <summary>
    /// Reset starts every value from zero; nothing is read from PlayerPrefs until Load is called.
    /// </summary>
    private Stats()
    {
        this.Reset();
    }

    public void Reset()
    {
        this.scoreRecord = 0;
        this.scoreDailyRecord = 0;
        this.scoreSessionRecord = 0;
        this.scorePrevious = 0;
        this.scoreLast = 0;
        this.scoreAverage = 0f;
        this.scoreTotal = 0;
        this.scoreLeftOnlyGame = 0;
        this.scoreLeftOnlyRecord = 0;
        this.gamesPlayed = 0;
        this.gameOverReleased = 0;
        this.gameOverBitten = 0;
        // New arrays, sized by the constants, also drop any longer arrays that were loaded
        // earlier.
        this.recentScores = new uint[_nrOfRecentScores];
        this.recentScoreIdx = 0;
        this.medalsCollected = new uint[Ranks.NrOfRanks];
        this.showReleaseWarning = false;
        this.skipNextSessionReset = false;
        this.dontMoveTime = 0f;
        this.dontMoveRecord = 0f;
        this.lastReportedFriendRank = -1;
        this.lastReportedGlobalRank = -1;
        this.lastReportedCompletionPercentage = 0f;
        // Stamping today keeps CheckDay from clearing a record that has just started.
        this._dailyRecordDay = Today();
    }

    public void Load()
    {
        this.scoreRecord = (uint)PlayerPrefs.GetInt("Stats_ScoreRecord", 0);
        this.scoreDailyRecord = (uint)PlayerPrefs.GetInt("Stats_ScoreDailyRecord", 0);
        // With no saved day the default is today, so a first run keeps the loaded daily record.
        this._dailyRecordDay = PlayerPrefs.GetInt("Stats_DailyRecordDay", Today());
        this.scorePrevious = (uint)PlayerPrefs.GetInt("Stats_ScorePrevious", 0);
        this.scoreLast = (uint)PlayerPrefs.GetInt("Stats_ScoreLast", 0);
        this.scoreAverage = PlayerPrefs.GetFloat("Stats_ScoreAverage", 0f);
        this.scoreTotal = ulong.Parse(PlayerPrefs.GetString("Stats_ScoreTotal", "0"));
        this.scoreLeftOnlyRecord = (uint)PlayerPrefs.GetInt("Stats_ScoreLeftOnlyRecord", 0);
        this.gamesPlayed = (uint)PlayerPrefs.GetInt("Stats_GamesPlayed", 0);
        this.gameOverReleased = (uint)PlayerPrefs.GetInt("Stats_GameOverReleased", 0);
        this.gameOverBitten = (uint)PlayerPrefs.GetInt("Stats_GameOverBitten", 0);
        // A fresh array leaves the slots past the loaded count at zero.
        this.recentScores = new uint[_nrOfRecentScores];
        this.recentScoreIdx = LoadArray("Stats_RecentScores", this.recentScores);
        this.medalsCollected = new uint[Ranks.NrOfRanks];
        // The count is not needed here: every rank is saved, so all slots are filled.
        LoadArray("Stats_MedalsCollected", this.medalsCollected);
        this.showReleaseWarning = PlayerPrefs.GetInt("Stats_ShowReleaseWarning", 0) == 1;
        this.dontMoveRecord = PlayerPrefs.GetFloat("Stats_DontMoveRecord", 0f);
        this.lastReportedFriendRank = PlayerPrefs.GetInt("Stats_LastReportedFriendRank", -1);
        this.lastReportedGlobalRank = PlayerPrefs.GetInt("Stats_LastReportedGlobalRank", -1);
        this.lastReportedCompletionPercentage = PlayerPrefs.GetFloat("Stats_LastReportedCompletionPercentage", 0f);
        // A daily record saved on an earlier day is cleared as it is loaded.
        this.CheckDay();
    }

    public void Save()
    {
        PlayerPrefs.SetInt("Stats_ScoreRecord", (int)this.scoreRecord);
        PlayerPrefs.SetInt("Stats_ScoreDailyRecord", (int)this.scoreDailyRecord);
        PlayerPrefs.SetInt("Stats_DailyRecordDay", this._dailyRecordDay);
        PlayerPrefs.SetInt("Stats_ScorePrevious", (int)this.scorePrevious);
        PlayerPrefs.SetInt("Stats_ScoreLast", (int)this.scoreLast);
        PlayerPrefs.SetFloat("Stats_ScoreAverage", this.scoreAverage);
        PlayerPrefs.SetString("Stats_ScoreTotal", this.scoreTotal.ToString());
        PlayerPrefs.SetInt("Stats_ScoreLeftOnlyRecord", (int)this.scoreLeftOnlyRecord);
        PlayerPrefs.SetInt("Stats_GamesPlayed", (int)this.gamesPlayed);
        PlayerPrefs.SetInt("Stats_GameOverReleased", (int)this.gameOverReleased);
        PlayerPrefs.SetInt("Stats_GameOverBitten", (int)this.gameOverBitten);
        // Only the held scores are joined; with none held the string is empty, which LoadArray
        // reads as a count of 0.
        PlayerPrefs.SetString("Stats_RecentScores", string.Join(",", new ArraySegment<uint>(this.recentScores, 0, this.recentScoreIdx)));
        PlayerPrefs.SetString("Stats_MedalsCollected", string.Join(",", this.medalsCollected));
        PlayerPrefs.SetInt("Stats_ShowReleaseWarning", this.showReleaseWarning ? 1 : 0);
        PlayerPrefs.SetFloat("Stats_DontMoveRecord", this.dontMoveRecord);
        PlayerPrefs.SetInt("Stats_LastReportedFriendRank", this.lastReportedFriendRank);
        PlayerPrefs.SetInt("Stats_LastReportedGlobalRank", this.lastReportedGlobalRank);
        PlayerPrefs.SetFloat("Stats_LastReportedCompletionPercentage", this.lastReportedCompletionPercentage);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Fills values from a comma-joined list and returns how many were read.
    /// </summary>
    private static int LoadArray(string key, uint[] values)
    {
        string saved = PlayerPrefs.GetString(key, string.Empty);
        // An empty string would split into one empty part, which uint.Parse would reject, so it
        // returns 0 before splitting.
        if (saved.Length == 0)
        {
            return 0;
        }
        string[] parts = saved.Split(',');
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = uint.Parse(parts[i]);
        }
        return parts.Length;
    }

    private static int Today()
    {
        DateTime now = DateTime.Now;
        // Packs the date so its decimal digits read yyyyMMdd; the code only compares these values
        // for equality.
        return now.Year * 10000 + now.Month * 100 + now.Day;
    }

    /// <summary>
    /// Today's record starts again on a new day.
    /// </summary>
    private void CheckDay()
    {
        if (this._dailyRecordDay != Today())
        {
            this._dailyRecordDay = Today();
            this.scoreDailyRecord = 0;
        }
    }

    /// <summary>
    /// Called when the app starts and when it returns from a pause: the session record starts
    /// again, except once after skipNextSessionReset was set for a trip out of the app.
    /// </summary>
    public void ResetSession()
    {
        if (this.skipNextSessionReset)
        {
            this.skipNextSessionReset = false;
        }
        else
        {
            this.scoreSessionRecord = 0;
        }
        // Checking here also clears the daily record when the app is resumed on a later day.
        this.CheckDay();
    }

    public void ResetForNewGame()
    {
        this.dontMoveTime = 0f;
        this.scoreLeftOnlyGame = 0;
    }

    /// <summary>
    /// A running mean over all games; gamesPlayed already counts the game that just ended.
    /// </summary>
    public void UpdateAverage()
    {
        // The difference is taken in float, so a score below the mean lowers it. For example, a
        // mean of 100 over 3 games and a fourth score of 200, with gamesPlayed at 4, give 100 +
        // (200 - 100) / 4 = 125.
        this.scoreAverage += (this.scoreLast - this.scoreAverage) / this.gamesPlayed;
    }

    public void UpdateRecords()
    {
        // Run first so a game ending on a new day starts that day's record rather than raising the
        // old one.
        this.CheckDay();

        this.scoreRecord = Math.Max(this.scoreRecord, this.scoreLast);
        this.scoreDailyRecord = Math.Max(this.scoreDailyRecord, this.scoreLast);
        this.scoreSessionRecord = Math.Max(this.scoreSessionRecord, this.scoreLast);
        this.scoreTotal += this.scoreLast;

        // When all 20 slots are full, entries 1 to 19 move down one place, dropping entry 0, and
        // the count drops to 19. The new score then goes into slot 19 and the count returns to 20.
        if (this.recentScoreIdx == this.recentScores.Length)
        {
            Array.Copy(this.recentScores, 1, this.recentScores, 0, this.recentScores.Length - 1);
            this.recentScoreIdx--;
        }
        this.recentScores[this.recentScoreIdx] = this.scoreLast;
        this.recentScoreIdx++;

        // A score below every rank's threshold gives -1 and adds no medal.
        int rank = this.DetermineRankFromScore(this.scoreLast);
        if (rank >= 0)
        {
            this.medalsCollected[rank] += 1;
        }
    }

    /// <summary>
    /// The highest rank whose score the given score reaches, or -1 for none.
    /// </summary>
    public int DetermineRankFromScore(uint score)
    {
        int rank = -1;
        for (int i = 0; i < Ranks.NrOfRanks; i++)
        {
            // The loop does not stop early, so the last index reached wins. With thresholds of 10,
            // 50 and 100, a score of 60 gives 1.
            if (score >= Medal.scoreForRank[i])
            {
                rank = i;
            }
        }
        return rank;
    }

    /// <summary>
    /// The highest Rank_States that the medals collected for a rank reach, or Rank_States.None.
    /// </summary>
    public int DetermineRankState(int rank)
    {
        int rankState = Rank_States.None;
        for (int i = 0; i < Rank_States.NrOfRankStates; i++)
        {
            // Same scan as DetermineRankFromScore, comparing the rank's medal count against each
            // state's threshold.
            if (this.medalsCollected[rank] >= Medal.rankStatesValues[i])
            {
                rankState = i;
            }
        }
        return rankState;
    }

    public static Stats instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Stats();
            }
            return _instance;
        }
    }
}
