/*
 * Builds a looping circle path carrying four smaller circle sub-paths, each with two saws half a
 * loop apart, all moving in one random direction, and returns the main path with a fixed
 * difficulty of 8.
 */
using UnityEngine;

public class Contraption35 : Contraption
{
    public Contraption35() : base()
    {
    }
    public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
    {
        // move direction
        float moveDirection = random.PlusMin();

        // main path
        Path path = contraptionSet.paths.GetObject();
        path.Setup(PathTypes.Circle, 3.5f, 6);
        // The main circle starts at a random point in its loop and moves at speed 0.1, slower than
        // the sub-circles at 0.5.
        path.SetupMotion(MotionTypes.Loop, random.Float(1), moveDirection, 0.1f);
        path.showDots = false;

        for (int i = 0; i < 4; i++)
        {
            Path subPath = contraptionSet.paths.GetObject();
            subPath.Setup(PathTypes.Circle, 2, 0);
            // The offsets 0, 0.25, 0.5 and 0.75 stagger the four sub-circles a quarter loop apart.
            float rotation = i * 0.25f;
            subPath.SetupMotion(MotionTypes.Loop, rotation, moveDirection, 0.5f);
            subPath.showDots = true;
            path.AddGizmo(subPath);

            Contraptions.AddSaw(contraptionSet, subPath, 0);
            Contraptions.AddSaw(contraptionSet, subPath, 0.5f);
        }

        // general data for the Challenge system
        difficulty = 8;
        range = path.range;
        repeatAllowed = false;

        return path;
    }
}
