/*
 * Checks the achievement rules end to end. Stats are set by hand or by a played game, then
 * LocalAchievements.instance.Check or the game loop runs, and the result is read back in three
 * places: the in-memory percentage, the PlayerPrefs key "LocalAchievements_" plus the enum name,
 * and PlayGamesPlatform.achievementProgress keyed by store id. Store ids come from the
 * NoodleSocialIdentifiers JSON resource. Each test begins with TestGame.Start and drives input and
 * time through Host via TestGame. The UI checks match text and sprite names in TestGame.screen and
 * read private fields through TestGame.Get.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class AchievementTests
{
    /// <summary>The store id of an achievement, read from src/Resources/NoodleSocialIdentifiers.json.</summary>
    private static string StoreId(Achievements id)
    {
        // The resource is parsed again on every call. The loop returns the googleIdentifier of the
        // entry whose localIdentifier equals the enum name, and throws otherwise, so an enum
        // member with no JSON entry fails the test instead of checking an empty key.
        JsonElement json = JsonDocument.Parse(Resources.Load<TextAsset>("NoodleSocialIdentifiers").text).RootElement;
        foreach (JsonElement achievement in json.GetProperty("achievements").EnumerateArray())
        {
            if (achievement.GetProperty("localIdentifier").GetString() == id.ToString())
            {
                return achievement.GetProperty("googleIdentifier").GetString();
            }
        }
        throw new ArgumentException(id.ToString());
    }

    private static float Progress(Achievements id)
    {
        // Progress is a percentage, so a finished achievement reads exactly 100f.
        return LocalAchievements.instance.GetAchievement(id).percentageReported;
    }

    private static void PlayOneGame()
    {
        // One tap held through Frames(2f) and then released, followed by Frames(3f). The first
        // test relies on this counting as one whole game, since it expects Give_Me_A_Hand to
        // complete.
        Host.TouchDown(320f, 240f);
        TestGame.Frames(2f);
        Host.TouchUp();
        TestGame.Frames(3f);
    }

    private static void Recent(Stats stats, params uint[] scores)
    {
        // Clearing the whole buffer first keeps entries from an earlier call out of the result.
        // For example, Recent(s, 250, 1000, 1000, 1000) leaves exactly those four at the front and
        // recentScoreIdx at 4.
        Array.Clear(stats.recentScores);
        scores.CopyTo(stats.recentScores, 0);
        stats.recentScoreIdx = scores.Length;
    }

    [Fact]
    public void TheFirstGameUnlocksGiveMeAHand()
    {
        TestGame.Start();
        PlayOneGame();

        Assert.Equal(100f, Progress(Achievements.Give_Me_A_Hand));
        Assert.Equal(100f, PlayerPrefs.GetFloat("LocalAchievements_Give_Me_A_Hand"));
        // The platform gets the value as a double, hence 100.0 rather than 100f.
        Assert.Equal(100.0, PlayGamesPlatform.achievementProgress[StoreId(Achievements.Give_Me_A_Hand)]);
        Assert.Contains("FSprite Achievement_Give_Me_A_Hand", TestGame.screen);
        Assert.Contains("\"Achievement unlocked!\"", TestGame.screen);

        // The next message's badge shows at the scale it was queued with.
        MessageBar.instance.AddMessageToQueue("Header", "Text", "Medal_Store", 0.5f);
        // Extra frames let the queue move on to this message; the header text on screen shows it
        // is now the one displayed before its badge scale is read.
        TestGame.Frames(5f);
        Assert.Contains("\"Header\"", TestGame.screen);
        Assert.Equal(0.5f, TestGame.Get<FSprite>(MessageBar.instance, "_badge").scale);
    }

    [Fact]
    public void EachRuleCompletesAtItsThreshold()
    {
        TestGame.Start();
        // Each entry sets one stat either exactly at its threshold (at true) or one step below it,
        // for example Bronze_Start 250 against 249, so an off-by-one in a rule fails on one side
        // or the other.
        var rules = new List<(Achievements id, Action<Stats, bool> set)>
        {
            (Achievements.Give_Me_A_Hand, (s, at) => s.gamesPlayed = at ? 1u : 0u),
            (Achievements.Bronze_Start, (s, at) => s.scoreRecord = at ? 250u : 249u),
            (Achievements.Silver_Start, (s, at) => s.scoreRecord = at ? 500u : 499u),
            (Achievements.Gold_Start, (s, at) => s.scoreRecord = at ? 750u : 749u),
            (Achievements.Diamond_Start, (s, at) => s.scoreRecord = at ? 1000u : 999u),
            (Achievements.Pro, (s, at) => s.scoreRecord = at ? 1500u : 1499u),
            (Achievements.Master, (s, at) => s.scoreRecord = at ? 2000u : 1999u),
            (Achievements.Bronze_Medal, (s, at) => s.medalsCollected[Ranks.Bronze] = at ? 100u : 99u),
            (Achievements.Silver_Medal, (s, at) => s.medalsCollected[Ranks.Silver] = at ? 100u : 99u),
            (Achievements.Gold_Medal, (s, at) => s.medalsCollected[Ranks.Gold] = at ? 100u : 99u),
            (Achievements.Diamond_Medal, (s, at) => s.medalsCollected[Ranks.Diamond] = at ? 100u : 99u),
            (Achievements.Hundred_Bites, (s, at) => s.gameOverBitten = at ? 100u : 99u),
            (Achievements.Shiny_Dozen, (s, at) => { s.medalsCollected[Ranks.Bronze] = 6; s.medalsCollected[Ranks.Diamond] = at ? 6u : 5u; }),
            // A diamond does not stand in for the gold.
            (Achievements.Gold_Set, (s, at) => { s.medalsCollected[Ranks.Bronze] = 1; s.medalsCollected[Ranks.Silver] = 1; s.medalsCollected[at ? Ranks.Gold : Ranks.Diamond] = 1; }),
            // Three diamonds in a row, not three of the last four.
            (Achievements.Triple_Diamond, (s, at) => Recent(s, at ? new uint[] { 250, 1000, 1000, 1000 } : new uint[] { 1000, 250, 1000, 1000 })),
            // Bronze, silver, gold, diamond in that order.
            (Achievements.Straight, (s, at) => Recent(s, at ? new uint[] { 250, 500, 750, 1000 } : new uint[] { 500, 250, 750, 1000 })),
            (Achievements.Zen, (s, at) => s.dontMoveRecord = at ? 15f : 14.9f),
            (Achievements.Lefty, (s, at) => s.scoreLeftOnlyRecord = at ? 500u : 499u),
            (Achievements.Two_Fifty_K, (s, at) => s.scoreTotal = at ? 250000ul : 249999ul),
        };
        foreach ((Achievements id, Action<Stats, bool> set) in rules)
        {
            foreach (bool at in new[] { false, true })
            {
                // Everything is reset on each pass, so only the single stat that set() changes can
                // complete anything.
                Stats.instance.Reset();
                LocalAchievements.instance.Reset();
                PlayGamesPlatform.achievementProgress.Clear();
                set(Stats.instance, at);
                LocalAchievements.instance.Check(false);
                // The message names the achievement, the side of the threshold, and the progress
                // actually found.
                Assert.True(at == (Progress(id) == 100f), id + (at ? " at" : " below") + " its threshold: " + Progress(id));
                // A store id key appears only after a completion is reported, so the key must be
                // absent on the below pass and present on the at pass.
                Assert.Equal(at, PlayGamesPlatform.achievementProgress.ContainsKey(StoreId(id)));
            }
        }
    }

    [Fact]
    public void DoneCompletesWithTheLastOfTheOthersAndProgressNeverFalls()
    {
        TestGame.Start();
        // Every stat is put at its threshold except scoreLeftOnlyRecord, which is one short of
        // Lefty's 500, so Done lacks exactly one of the others.
        Stats stats = Stats.instance;
        stats.gamesPlayed = 1;
        stats.scoreRecord = 2000;
        stats.medalsCollected = new uint[] { 100, 100, 100, 100 };
        stats.gameOverBitten = 100;
        stats.dontMoveRecord = 15f;
        stats.scoreTotal = 250000;
        stats.scoreLeftOnlyRecord = 499;
        Recent(stats, 1000, 1000, 1000);
        LocalAchievements.instance.Check(false);
        // Replacing the recent scores removes the three diamonds in a row. Triple_Diamond must
        // stay at 100 after this second Check, which is the "never falls" half of the test name.
        Recent(stats, 250, 500, 750, 1000);
        LocalAchievements.instance.Check(false);

        Assert.Equal(100f, Progress(Achievements.Triple_Diamond));
        Assert.True(Progress(Achievements.Done) < 100f);
        Assert.False(PlayGamesPlatform.achievementProgress.ContainsKey(StoreId(Achievements.Done)));

        // Raising the last missing stat completes Lefty and Done in the same Check, and the
        // overall completion reaches 100.
        stats.scoreLeftOnlyRecord = 500;
        LocalAchievements.instance.Check(false);
        Assert.Equal(100f, Progress(Achievements.Done));
        Assert.Equal(100f, LocalAchievements.instance.CalcCompletion());
        Assert.Equal(100.0, PlayGamesPlatform.achievementProgress[StoreId(Achievements.Done)]);
    }

    [Fact]
    public void AMissingBadgeFallsBackToTheBronzeMedal()
    {
        TestGame.Start();
        PlayOneGame();
        // With the badge's element gone from the atlas, the achievement row has to choose another
        // sprite.
        Futile.atlasManager.RemoveElement("Achievement_Give_Me_A_Hand");

        TestGame.Tap(TestGame.Get<FButton>(TestGame.page, "_buttonStats"));
        TestGame.Frames(1f);
        Dialog stats = TestGame.Get<Dialog>(TestGame.page, "_dialog");
        TestGame.Tap(TestGame.Get<FButton>(stats, "_buttonInfo"));
        TestGame.Frames(1f);
        // The achievements page is found among the stats dialog's children, and FirstRow then
        // searches down from it for the first row.
        AchievementView row = FirstRow(TestGame.Get<List<FNode>>(stats, "_childNodes").Find(node => node is DialogAchievements));
        Assert.Equal("Medal_Bronze", TestGame.Get<FSprite>(row, "_badge").element.name);
        Assert.Contains("\"Give Me a Hand\\nPlay your first game.\"", TestGame.screen);
    }

    /// <summary>
    /// Depth first. Nodes that are not containers are given an empty child list, and null comes
    /// back when no AchievementView lies below the node.
    /// </summary>
    private static AchievementView FirstRow(FNode node)
    {
        if (node is AchievementView row)
        {
            return row;
        }
        foreach (FNode child in node is FContainer ? TestGame.Get<List<FNode>>(node, "_childNodes") : new List<FNode>())
        {
            AchievementView found = FirstRow(child);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
