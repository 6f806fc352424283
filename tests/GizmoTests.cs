using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Gizmo hit tests through GlobalToLocal: each gizmo sits in a container that is moved, scaled and
/// rotated, and its sprite is turned by its own rotation; points are given in the container's
/// space and turned into global points by the container.
/// </summary>
public class GizmoTests
{
    // A point of the container's space (where the gizmo sits at the origin) as a global point.
    private static Vector2 At(FContainer world, float x, float y)
    {
        return world.LocalToGlobal(new Vector2(x, y));
    }

    private static FContainer World(Gizmo gizmo)
    {
        FContainer world = new FContainer();
        world.x = 100f;
        world.y = -50f;
        world.scale = 2f;
        world.rotation = 30f;
        world.AddChild(gizmo);
        return world;
    }

    [Fact]
    public void ASawIsHitWithinItsRadiusScaledByItsContainer()
    {
        TestGame.Start();
        Saw saw = new Saw();
        FContainer world = World(saw);
        saw.x = 20f;
        saw.y = 10f;

        // The blade is 80 wide and hits within 45% of it, 36, in the container's space (72 on screen).
        foreach (Vector2 direction in new[] { new Vector2(1f, 0f), new Vector2(0f, -1f), new Vector2(-0.6f, 0.8f) })
        {
            Vector2 inside = new Vector2(20f, 10f) + direction * 35f;
            Vector2 outside = new Vector2(20f, 10f) + direction * 37f;
            Assert.True(saw.CollidesWith(At(world, inside.x, inside.y)), "inside " + inside);
            Assert.False(saw.CollidesWith(At(world, outside.x, outside.y)), "outside " + outside);
        }
    }

    [Fact]
    public void ABlockIsHitInsideItsTurnedSquare()
    {
        TestGame.Start();
        Block block = new Block();
        FContainer world = World(block);
        // An eighth of a turn: the block's sprite turns 45 degrees clockwise.
        block.SetupRotation(MotionTypes.Loop, 1f, 1f, 0.125f);
        block.Update(0f, 0f, 0f, 0f, 0f);

        // The square's half side is 40% of 80, 32, along the turned axes (1, -1) and (1, 1).
        float r = (float)System.Math.Sqrt(0.5);
        Assert.True(block.CollidesWith(At(world, 31f * r, -31f * r)));
        Assert.False(block.CollidesWith(At(world, 33f * r, -33f * r)));
        Assert.True(block.CollidesWith(At(world, -31f * r, -31f * r)));
        Assert.False(block.CollidesWith(At(world, -33f * r, -33f * r)));
        // Along the container's own x axis the turned square reaches to 32 * sqrt(2) = 45.25.
        Assert.True(block.CollidesWith(At(world, 44f, 0f)));
        Assert.False(block.CollidesWith(At(world, 47f, 0f)));
        Assert.True(block.CollidesWith(At(world, 0f, -44f)));
        Assert.False(block.CollidesWith(At(world, 0f, 47f)));
    }

    [Fact]
    public void ABladeIsHitOnItsTurnedArmOrItsBase()
    {
        TestGame.Start();
        Blade blade = new Blade();
        FContainer world = World(blade);
        // A quarter turn clockwise: the arm (0..240 along its x, 24 high) points down the
        // container's -y axis.
        blade.SetupRotation(MotionTypes.Loop, 1f, 1f, 0.25f);
        blade.Update(0f, 0f, 0f, 0f, 0f);

        Assert.True(blade.CollidesWith(At(world, 0f, -230f)));
        Assert.False(blade.CollidesWith(At(world, 0f, -245f)));
        Assert.True(blade.CollidesWith(At(world, 11f, -100f)));
        Assert.False(blade.CollidesWith(At(world, 13f, -100f)));
        Assert.True(blade.CollidesWith(At(world, -11f, -100f)));
        Assert.False(blade.CollidesWith(At(world, -13f, -100f)));
        // The arm starts at the pivot: nothing on the other side but the base, a radius of a
        // quarter of its 80 width (checked while the base is hidden too).
        Assert.False(blade.baseVisible);
        Assert.True(blade.CollidesWith(At(world, 0f, 19f)));
        Assert.False(blade.CollidesWith(At(world, 0f, 21f)));
        Assert.False(blade.CollidesWith(At(world, 0f, 100f)));
        Assert.False(blade.CollidesWith(At(world, 100f, 0f)));
    }

    [Fact]
    public void AFingerMovingPastASawInOneFrameHitsItAndOneMovingBesideItDoesNot()
    {
        TestGame.Start();
        Host.TouchDown(320f, 100f);
        TestGame.Frames(2.5f);
        Assert.Equal(2, TestGame.state);
        Game game = TestGame.Get<Game>(TestGame.page, "_game");
        // Only our saw is tested against the finger; the contraptions so far are left out.
        List<Gizmo> active = TestGame.Get<List<Gizmo>>(game, "_activeGizmos");
        active.Clear();
        Saw saw = new Saw();
        game.AddChild(saw);
        active.Add(saw);

        // The finger moves 260 up in one frame, passing 40 beside the saw (radius 36).
        Vector2 finger = game.touchPosition;
        saw.x = finger.x + 40f;
        saw.y = finger.y + 130f;
        MoveTo(game, finger.x, finger.y + 260f);
        TestGame.Frames(0.1f);
        Assert.Equal(2, TestGame.state);
        Assert.False(game.gameOver);

        // The finger moves 260 down in one frame, through the saw's centre; neither end is on it.
        finger = game.touchPosition;
        saw.x = finger.x;
        saw.y = finger.y - 130f;
        MoveTo(game, finger.x, finger.y - 260f);
        TestGame.Frames(0.1f);
        Assert.True(game.gameOverByHit);
        Assert.Equal(1u, Stats.instance.gameOverBitten);
    }

    // Moves the finger, in one frame, to a point of the game's space.
    private static void MoveTo(Game game, float x, float y)
    {
        Vector2 global = game.LocalToGlobal(new Vector2(x, y));
        Host.TouchMove(global.x + Futile.screen.halfWidth, global.y + Futile.screen.halfHeight);
        TestGame.Frames(1f / 60f);
    }
}
