/*
 * Checks the state machine and object pool on their own, then drives the real scene one 60 Hz
 * frame at a time to sample the cross-fade's opacity.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The small machinery the pages and the game run on: the state machine's dispatch, the object
/// pool's in-use list, and the cross-fade between pages.
/// </summary>
public class FoundationTests
{
    [Fact]
    public void AnEventRunsOnlyTheHandlerOfTheCurrentState()
    {
        // More states than events, as PageGame has, so that swapped indices would show.
        StateMachine machine = new StateMachine(6, 3);
        List<string> ran = new List<string>();
        // This handler changes the state itself, so the events that follow show that dispatch uses
        // the state current at each call.
        machine.AddEventHandler(2, 5, () => { ran.Add("2 in 5"); machine.state = 1; });
        machine.AddEventHandler(0, 1, () => ran.Add("0 in 1"));
        machine.AddEventHandler(2, 1, () => ran.Add("2 in 1"));

        machine.state = 5;
        // Events 0 and 1 have handlers only in state 1, so in state 5 they run nothing and the
        // state is unchanged.
        machine.HandleEvent(0);
        machine.HandleEvent(1);
        Assert.Empty(ran);
        Assert.Equal(5, machine.state);

        machine.HandleEvent(2);
        Assert.Equal(new[] { "2 in 5" }, ran);
        Assert.Equal(1, machine.state);

        // In state 1, event 1 has no handler and runs nothing, while event 0 runs its handler.
        machine.HandleEvent(1);
        machine.HandleEvent(0);
        Assert.Equal(new[] { "2 in 5", "0 in 1" }, ran);
    }

    [Fact]
    public void APoolListsWhatIsInUseAndReusesWhatIsPutBack()
    {
        int made = 0;
        // The factory counts creations: two objects are made up front, and a third only once both
        // are taken. The objects list holds only those in use, in the order taken.
        ObjectPool<object> pool = new ObjectPool<object>(() => { made++; return new object(); }, 2);
        Assert.Equal(2, made);
        Assert.Empty(pool.objects);

        object a = pool.GetObject();
        object b = pool.GetObject();
        object c = pool.GetObject();
        Assert.Equal(3, made);
        Assert.Equal(new[] { a, b, c }, pool.objects);
        Assert.Equal(3, new HashSet<object>(pool.objects).Count);

        // Putting b back drops it from the in-use list; the next GetObject reuses it rather than
        // making a fourth.
        pool.PutObject(b);
        Assert.Equal(new[] { a, c }, pool.objects);
        object d = pool.GetObject();
        Assert.Same(b, d);
        Assert.Equal(3, made);
        Assert.Equal(new[] { a, c, d }, pool.objects);
    }

    [Fact]
    public void TheCrossFadeToTheTitleIsOpaqueWhenThePagesSwapAndClearAtItsEnds()
    {
        TestGame.Reset();
        Play.CreateScene();
        TransitionCrossFade fade = null;
        Page loading = null;
        float swapAlpha = -1f, firstAlpha = -1f, lastAlpha = -1f;
        // Up to 300 frames of 1/60 s (five seconds) wait for the hand-over. Frames before the
        // fade's progress starts are skipped.
        for (int frame = 0; frame < 300; frame++)
        {
            Host.Frame(1f / 60f);
            Transition transition = TestGame.Get<Transition>(MmmFingersMain.instance, "_transition");
            if (fade == null && transition is TransitionCrossFade)
            {
                fade = (TransitionCrossFade)transition;
                loading = fade.pageFrom;
            }
            if (fade == null || fade.progress <= 0f)
            {
                continue;
            }
            if (firstAlpha < 0f)
            {
                firstAlpha = Opacity(fade);
            }
            // The pages must never show together, so the swap happens in a single frame while the
            // overlay is opaque.
            Assert.False(loading.container != null && TestGame.page.container != null, "both pages show");
            if (swapAlpha < 0f && loading.container == null)
            {
                // The frame the loading page leaves, the title page comes.
                Assert.NotNull(TestGame.page.container);
                swapAlpha = Opacity(fade);
            }
            if (fade.done)
            {
                lastAlpha = Opacity(fade);
                break;
            }
        }
        Assert.NotNull(fade);
        Assert.InRange(firstAlpha, 0f, 0.05f);
        Assert.InRange(swapAlpha, 0.99f, 1f);
        Assert.InRange(lastAlpha, 0f, 0.01f);
    }

    // How much the black overlay covers: the overlay's alpha within the transition's own.
    private static float Opacity(TransitionCrossFade fade)
    {
        return fade.alpha * TestGame.Get<FSprite>(fade, "_overlay").alpha;
    }
}
