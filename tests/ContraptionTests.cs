using System.Collections.Generic;
using System.Reflection;
using Xunit;

/// <summary>
/// Contraptions.GetRandomContraption: the pick lies within the difficulty band and fits the free
/// space (twice its range), or nothing is returned when nothing fits.
/// </summary>
public class ContraptionTests
{
    private static List<Contraption> All()
    {
        // A private static field read by name, so renaming it breaks the cast and every test in
        // this class.
        return (List<Contraption>)typeof(Contraptions).GetField("_contraptions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    private static ContraptionSet NewSet()
    {
        ContraptionSet set = new ContraptionSet();
        set.paths = new ObjectPool<Path>(() => new Path(), 0);
        set.saws = new ObjectPool<Saw>(() => new Saw(), 0);
        set.blades = new ObjectPool<Blade>(() => new Blade(), 0);
        set.blocks = new ObjectPool<Block>(() => new Block(), 0);
        return set;
    }

    private static bool Fits(Contraption c, float min, float max, float space)
    {
        // Mirrors the rule under test: difficulty within the closed band, and twice the range no
        // more than the space. For example, range 3 fits space 6 but not space 4.
        return c.difficulty >= min && c.difficulty <= max && c.range * 2 <= space;
    }

    [Fact]
    public void APickLiesInTheBandAndFitsTheSpaceOrNothingFits()
    {
        TestGame.Start();
        Contraptions contraptions = new Contraptions();
        contraptions.Init(7);
        List<Contraption> all = All();
        ContraptionSet set = NewSet();
        int picks = 0, nulls = 0;
        HashSet<int> chosen = new HashSet<int>();
        // 3 minimums × 3 maximums × 5 spaces × 6 picks gives 270 calls. max equal to min tests a
        // one-level band, and 8f gives a wide one.
        foreach (float min in new[] { 0f, 1f, 2f })
        {
            foreach (float max in new[] { min, min + 1f, 8f })
            {
                foreach (float space in new[] { 1.5f, 4f, 6f, 9f, 20f })
                {
                    for (int i = 0; i < 6; i++)
                    {
                        // Captured before the call because the call overwrites the field with the
                        // new pick.
                        int previous = contraptions._previousContraption;
                        Path path = contraptions.GetRandomContraption(set, min, max, space);
                        string band = " in [" + min + ", " + max + "], space " + space;
                        if (path == null)
                        {
                            // Only the last pick, which may not repeat, may fit.
                            for (int c = 0; c < all.Count; c++)
                            {
                                // Indices are printed 1-based to match the contraption numbering
                                // in the messages.
                                Assert.False(Fits(all[c], min, max, space) && (c != previous || all[c].repeatAllowed), "Contraption " + (c + 1) + " fits" + band);
                            }
                            nulls++;
                            continue;
                        }
                        int index = contraptions._previousContraption;
                        Contraption contraption = all[index];
                        Assert.True(Fits(contraption, min, max, space), "Contraption " + (index + 1) + band);
                        // Checks the path that was actually built, not only the table entry.
                        Assert.True(path.range * 2 <= space, "Contraption " + (index + 1) + " built with range " + path.range + band);
                        Assert.False(index == previous && !contraption.repeatAllowed, "Contraption " + (index + 1) + " repeated");
                        chosen.Add(index);
                        picks++;
                    }
                }
            }
        }
        // Guards against a vacuous grid: both outcomes must occur, and more than ten different
        // contraptions must be picked.
        Assert.True(picks > 0 && nulls > 0 && chosen.Count > 10, picks + " picks, " + nulls + " nulls, " + chosen.Count + " kinds");
    }

    [Fact]
    public void AfterAGameTheBandMayRiseByOneFromTheThirdPick()
    {
        TestGame.Start();
        Stats.instance.gamesPlayed = 1;
        Contraptions contraptions = new Contraptions();
        List<Contraption> all = All();
        ContraptionSet set = NewSet();
        List<int> difficulties = new List<int>();
        for (int seed = 0; seed < 10; seed++)
        {
            // Init is called with each seed in turn, giving 10 runs of 12 picks each.
            contraptions.Init(seed);
            for (int i = 0; i < 12; i++)
            {
                Assert.NotNull(contraptions.GetRandomContraption(set, 0f, 0f, 20f));
                int difficulty = all[contraptions._previousContraption].difficulty;
                // i counts from 0, so picks one and two (i 0 and 1) must stay at difficulty 0, and
                // only the third pick onward may show 1.
                Assert.True(i > 1 || difficulty == 0, "pick " + (i + 1) + " with seed " + seed);
                difficulties.Add(difficulty);
            }
        }
        Assert.Contains(1, difficulties);
        // At least one rise to 1 must be seen (the line above), and no pick may ever go past 1.
        Assert.All(difficulties, d => Assert.InRange(d, 0, 1));
    }
}
