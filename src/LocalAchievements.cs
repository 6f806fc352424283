/*
 * Keeps one Achievement per Achievements value, indexed by that value. Check turns Stats and Medal
 * thresholds into fractions, and SetProgress raises each one, unlocks it on NoodleSocial and
 * queues a message bar notice when it first reaches 100. Load and Save store each percentage in
 * PlayerPrefs under "LocalAchievements_" plus the name. Load has to run before Check: otherwise
 * every achievement starts at 0, and those completed earlier are unlocked and announced again.
 */
using System;
using UnityEngine;
using Noodle;

/// <summary>
/// An achievement's progress, 0 to 100 percent.
/// </summary>
public class Achievement
{
    public Achievements achievementId;
    public float percentageReported;
}

/// <summary>
/// Works out each achievement's progress from the stats, keeps it in PlayerPrefs, unlocks newly
/// completed ones on the social platform and announces them on the message bar.
/// </summary>
public class LocalAchievements
{
    /// <summary>
    /// Shiny_Dozen counts medals of every rank. Zen is measured against dontMoveRecord in seconds.
    /// Pro and Master are measured against scoreRecord, Lefty against scoreLeftOnlyRecord, and
    /// Two_Fifty_K against scoreTotal.
    /// </summary>
    private const int _medalsForShinyDozen = 12;
    private const float _zenSeconds = 15f;
    private const uint _scoreForPro = 1500;
    private const uint _scoreForMaster = 2000;
    private const uint _scoreForLefty = 500;
    private const ulong _scoreForTwoFiftyK = 250000;

    private static LocalAchievements _instance;

    private Achievement[] _achievements;

    /// <summary>
    /// Enum.GetValues returns the values sorted, and Achievements runs from 0 to Done with no gaps,
    /// so slot i holds the achievement whose value is i, as GetAchievement relies on.
    /// </summary>
    private LocalAchievements()
    {
        Array ids = Enum.GetValues(typeof(Achievements));
        this._achievements = new Achievement[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            this._achievements[i] = new Achievement();
            this._achievements[i].achievementId = (Achievements)ids.GetValue(i);
        }
    }

    public Achievement GetAchievement(Achievements achievementId)
    {
        return this._achievements[(int)achievementId];
    }

    public string GetAchievementText(Achievements achievementId)
    {
        // For example, Gold_Set looks up the key "ACHIEVEMENT_GOLD_SET".
        return TextManager.GetInstance().GetText("ACHIEVEMENT_" + achievementId.ToString().ToUpperInvariant());
    }

    /// <summary>
    /// The mean progress of all achievements, 0 to 100.
    /// </summary>
    public float CalcCompletion()
    {
        // Done is included in this mean, so with 20 values every one must be at 100 for the result
        // to reach 100.
        float total = 0f;
        foreach (Achievement achievement in this._achievements)
        {
            total += achievement.percentageReported;
        }
        return total / this._achievements.Length;
    }

    /// <summary>
    /// Updates every achievement from the stats and saves. With reportAll, achievements completed
    /// earlier are unlocked on the social platform again.
    /// </summary>
    public void Check(bool reportAll)
    {
        Stats stats = Stats.instance;

        // This one is either nothing or complete: one finished game completes it.
        this.SetProgress(Achievements.Give_Me_A_Hand, stats.gamesPlayed > 0 ? 1f : 0f, reportAll);

        // The float cast keeps the division from truncating to 0 below the threshold; a record at
        // half a rank's score gives 50 percent.
        this.SetProgress(Achievements.Bronze_Start, (float)stats.scoreRecord / Medal.scoreForRank[Ranks.Bronze], reportAll);
        this.SetProgress(Achievements.Silver_Start, (float)stats.scoreRecord / Medal.scoreForRank[Ranks.Silver], reportAll);
        this.SetProgress(Achievements.Gold_Start, (float)stats.scoreRecord / Medal.scoreForRank[Ranks.Gold], reportAll);
        this.SetProgress(Achievements.Diamond_Start, (float)stats.scoreRecord / Medal.scoreForRank[Ranks.Diamond], reportAll);

        float medalsForCleared = Medal.rankStatesValues[Rank_States.Cleared];
        this.SetProgress(Achievements.Bronze_Medal, stats.medalsCollected[Ranks.Bronze] / medalsForCleared, reportAll);
        this.SetProgress(Achievements.Silver_Medal, stats.medalsCollected[Ranks.Silver] / medalsForCleared, reportAll);
        this.SetProgress(Achievements.Gold_Medal, stats.medalsCollected[Ranks.Gold] / medalsForCleared, reportAll);
        this.SetProgress(Achievements.Diamond_Medal, stats.medalsCollected[Ranks.Diamond] / medalsForCleared, reportAll);

        this.SetProgress(Achievements.Hundred_Bites, stats.gameOverBitten / 100f, reportAll);

        uint medals = 0;
        int ranksHeld = 0;
        // medals adds up every rank. ranksHeld counts the ranks numbered up to Ranks.Gold that
        // have at least one medal, so Gold_Set completes at 3 of them.
        for (int rank = 0; rank < Ranks.NrOfRanks; rank++)
        {
            medals += stats.medalsCollected[rank];
            if (rank <= Ranks.Gold && stats.medalsCollected[rank] > 0)
            {
                ranksHeld++;
            }
        }
        this.SetProgress(Achievements.Shiny_Dozen, (float)medals / _medalsForShinyDozen, reportAll);
        this.SetProgress(Achievements.Gold_Set, ranksHeld / 3f, reportAll);

        // The streaks are counted back from the last game in the recent scores.
        int diamonds = 0;
        // RecentRank(0) is the last game. The recentScoreIdx guard keeps the lookup inside the
        // recorded games. The loop stops at the first game that is not Diamond, so Diamond,
        // Diamond, then Gold counted back gives 2/3.
        while (diamonds < 3 && diamonds < stats.recentScoreIdx && RecentRank(diamonds) == Ranks.Diamond)
        {
            diamonds++;
        }
        this.SetProgress(Achievements.Triple_Diamond, diamonds / 3f, reportAll);

        int straight = 0;
        // A straight of length L means the last L games got ranks 0, 1, … L-1 in play order, the
        // newest one highest. The newest rank fixes L, so at most one length matches. A rank of -1
        // never matches.
        for (int length = 1; length <= Ranks.NrOfRanks && length <= stats.recentScoreIdx; length++)
        {
            bool isStraight = true;
            for (int back = 0; back < length; back++)
            {
                isStraight = isStraight && RecentRank(back) == length - 1 - back;
            }
            if (isStraight)
            {
                straight = length;
            }
        }
        this.SetProgress(Achievements.Straight, (float)straight / Ranks.NrOfRanks, reportAll);

        // A record of 7.5 seconds gives 50 percent.
        this.SetProgress(Achievements.Zen, stats.dontMoveRecord / _zenSeconds, reportAll);
        this.SetProgress(Achievements.Pro, (float)stats.scoreRecord / _scoreForPro, reportAll);
        this.SetProgress(Achievements.Master, (float)stats.scoreRecord / _scoreForMaster, reportAll);
        this.SetProgress(Achievements.Lefty, (float)stats.scoreLeftOnlyRecord / _scoreForLefty, reportAll);
        // A total of 100000 gives 40 percent.
        this.SetProgress(Achievements.Two_Fifty_K, (float)stats.scoreTotal / _scoreForTwoFiftyK, reportAll);

        // Done follows the mean of all the others, so it completes with the last of them.
        float others = 0f;
        foreach (Achievement achievement in this._achievements)
        {
            if (achievement.achievementId != Achievements.Done)
            {
                others += achievement.percentageReported;
            }
        }
        // Dividing by Length - 1 gives the mean percentage of the others; dividing by 100 turns it
        // back into a fraction. With 19 others averaging 50 percent, this is 0.5.
        this.SetProgress(Achievements.Done, others / (this._achievements.Length - 1) / 100f, reportAll);

        this.Save();
    }

    /// <summary>
    /// Called during play while the finger has stayed on the left half.
    /// </summary>
    public void CheckLeftOnly()
    {
        // Only a completion is saved right away; partial progress raised here stays in memory
        // until the next Save.
        if (this.SetProgress(Achievements.Lefty, (float)Stats.instance.scoreLeftOnlyRecord / _scoreForLefty, false))
        {
            this.Save();
        }
    }

    /// <summary>
    /// Called during play when the don't-move record grows.
    /// </summary>
    public void CheckZen()
    {
        if (this.SetProgress(Achievements.Zen, Stats.instance.dontMoveRecord / _zenSeconds, false))
        {
            this.Save();
        }
    }

    /// <summary>
    /// recentScoreIdx is used as the count of recorded games, so gamesBack must be below it.
    /// </summary>
    private static int RecentRank(int gamesBack)
    {
        Stats stats = Stats.instance;
        return stats.DetermineRankFromScore(stats.recentScores[stats.recentScoreIdx - 1 - gamesBack]);
    }

    /// <summary>
    /// Raises an achievement's progress (a fraction, 1 is complete; progress never goes down) and
    /// returns true when this completes it.
    /// </summary>
    private bool SetProgress(Achievements achievementId, float fraction, bool reportAll)
    {
        Achievement achievement = this.GetAchievement(achievementId);
        // Overshooting input is capped: a fraction of 1.3 gives 100.
        float percentage = Mathf.Min(fraction * 100f, 100f);
        bool wasComplete = achievement.percentageReported >= 100f;

        // A lower fraction leaves the stored percentage as it is, so progress never goes down.
        if (percentage > achievement.percentageReported)
        {
            achievement.percentageReported = percentage;
        }

        // This is true only in the call that first carries the percentage to 100.
        bool completed = !wasComplete && achievement.percentageReported >= 100f;
        // With reportAll, achievements that were already complete are unlocked again, but the
        // message is queued only for a new completion.
        if (completed || (reportAll && wasComplete))
        {
            NoodleSocial.Instance.UnlockAchievement(achievementId.ToString());
        }
        if (completed)
        {
            // The message shows the element named "Achievement_" plus the id, for one second.
            MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("ACHIEVEMENT_UNLOCKED"), this.GetAchievementText(achievementId), "Achievement_" + achievementId, 1.0f);
        }
        return completed;
    }

    public void Load()
    {
        foreach (Achievement achievement in this._achievements)
        {
            // A missing key reads as 0.
            achievement.percentageReported = PlayerPrefs.GetFloat("LocalAchievements_" + achievement.achievementId, 0f);
        }
    }

    public void Save()
    {
        foreach (Achievement achievement in this._achievements)
        {
            PlayerPrefs.SetFloat("LocalAchievements_" + achievement.achievementId, achievement.percentageReported);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only the values in memory are cleared; the stored ones change at the next Save.
    /// </summary>
    public void Reset()
    {
        foreach (Achievement achievement in this._achievements)
        {
            achievement.percentageReported = 0f;
        }
    }

    /// <summary>
    /// The instance is created on first use, with every percentage at 0 until Load runs.
    /// </summary>
    public static LocalAchievements instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LocalAchievements();
            }
            return _instance;
        }
    }
}
