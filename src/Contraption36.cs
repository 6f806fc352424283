/*
 * Builds a centre ring of four blocks and an outer ring holding four line paths, each line set to
 * a different rotation value and sliding blocks along it. Both rings have a motion speed of 0, so
 * only the lines move, all in one random direction at a speed that scales with difficulty. The
 * number of blocks per line grows with currentDifficulty. An empty line path is returned as the
 * root so both rings hang under one gizmo.
 */
using UnityEngine;

public class Contraption36 : Contraption
{
    public Contraption36() : base()
    {
    }
    public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
    {
        // currentDifficulty is mapped into 0..1: 4 gives 0.5, 8 or more gives 1, and any negative
        // value gives 0.
        float difficulty01 = Mathf.Clamp01(currentDifficulty / 8);

        // set up some variables based on difficulty
        float innerRingMaxRadius = 4;
        // Line speed runs from 0.5 to 1; at difficulty 4 it is 0.75.
        float motionSpeed = NMMath.Lerp(0.5f, 1, difficulty01);
        float moveDirection = random.PlusMin();
        float blockSpacing = 0.25f;

        Path path = contraptionSet.paths.GetObject();
        // The root line has 0 for both setup values and only groups the two rings.
        path.Setup(PathTypes.Line, 0, 0);
        path.showDots = false;

        Path centerCirclePath = contraptionSet.paths.GetObject();
        centerCirclePath.Setup(PathTypes.Circle, 1.25f, 0);
        centerCirclePath.SetupMotion(MotionTypes.Loop, 0, 0, 0);
        centerCirclePath.SetupRotation(MotionTypes.Loop, 0, 0, 0);
        centerCirclePath.showDots = false;
        path.AddGizmo(centerCirclePath);
        // The four blocks sit at 0.125, 0.375, 0.625 and 0.875, a quarter loop apart and shifted
        // by an eighth.
        Contraptions.AddBlock(contraptionSet, centerCirclePath, 0.125f);
        Contraptions.AddBlock(contraptionSet, centerCirclePath, 0.125f + 0.25f);
        Contraptions.AddBlock(contraptionSet, centerCirclePath, 0.125f + 0.5f);
        Contraptions.AddBlock(contraptionSet, centerCirclePath, 0.125f + 0.75f);

        Path outerPath = contraptionSet.paths.GetObject ();
        outerPath.Setup (PathTypes.Circle, innerRingMaxRadius, 5);
        outerPath.SetupMotion (MotionTypes.Loop, 0, 0, 0);
        outerPath.showDots = false;
        path.AddGizmo (outerPath);

        // four lines, each with a block group
        {
            // The four line blocks follow one pattern. Their motion offsets are 0, 0.25, 0.5 and
            // 0.75, and their rotation values are 0.25, 0.5, 0.75 and 0. Each line's first block
            // is placed at minus its motion offset.
            Path subPath = contraptionSet.paths.GetObject();
            subPath.Setup(PathTypes.Line, innerRingMaxRadius, 0);
            subPath.SetupMotion(MotionTypes.Loop, 0, moveDirection, motionSpeed);
            subPath.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
            subPath.showDots = true;
            outerPath.AddGizmo(subPath);

            Contraptions.AddBlock(contraptionSet, subPath, 0);
            // The raw currentDifficulty is used here, not difficulty01. A value of 4 or less gives
            // one block, above 4 up to 7 gives two, and above 7 gives three; for example, 5 gives
            // two blocks and 8 gives three.
            if(currentDifficulty > 4)
            {
                Contraptions.AddBlock(contraptionSet, subPath, blockSpacing);
                if(currentDifficulty > 7)
                {
                    Contraptions.AddBlock(contraptionSet, subPath, blockSpacing * 2);
                }
            }
        }
        {
            Path subPath = contraptionSet.paths.GetObject();
            subPath.Setup(PathTypes.Line, innerRingMaxRadius, 0);
            subPath.SetupMotion(MotionTypes.Loop, 0.25f, moveDirection, motionSpeed);
            subPath.SetupRotation(MotionTypes.Loop, 0, 0, 0.5f);
            subPath.showDots = true;
            outerPath.AddGizmo(subPath);

            // At difficulty 8, this line gets blocks at -0.25, 0 and 0.25.
            Contraptions.AddBlock(contraptionSet, subPath, -0.25f);
            if(currentDifficulty > 4)
            {
                Contraptions.AddBlock(contraptionSet, subPath, -0.25f + blockSpacing);
                if(currentDifficulty > 7)
                {
                    Contraptions.AddBlock(contraptionSet, subPath, -0.25f + blockSpacing * 2);
                }
            }
        }
        {
            Path subPath = contraptionSet.paths.GetObject();
            subPath.Setup(PathTypes.Line, innerRingMaxRadius, 0);
            subPath.SetupMotion(MotionTypes.Loop, 0.5f, moveDirection, motionSpeed);
            subPath.SetupRotation(MotionTypes.Loop, 0, 0, 0.75f);
            subPath.showDots = true;
            outerPath.AddGizmo(subPath);

            Contraptions.AddBlock(contraptionSet, subPath, -0.5f);
            if(currentDifficulty > 4)
            {
                Contraptions.AddBlock(contraptionSet, subPath, -0.5f + blockSpacing);
                if(currentDifficulty > 7)
                {
                    Contraptions.AddBlock(contraptionSet, subPath, -0.5f + blockSpacing * 2);
                }
            }
        }
        {
            Path subPath = contraptionSet.paths.GetObject();
            subPath.Setup(PathTypes.Line, innerRingMaxRadius, 0);
            subPath.SetupMotion(MotionTypes.Loop, 0.75f, moveDirection, motionSpeed);
            // This fourth line uses rotation 0, which completes the cycle 0.25, 0.5, 0.75, 0
            // across the four lines.
            subPath.SetupRotation(MotionTypes.Loop, 0, 0, 0);
            subPath.showDots = true;
            outerPath.AddGizmo(subPath);

            Contraptions.AddBlock(contraptionSet, subPath, -0.75f);
            if(currentDifficulty > 4)
            {
                Contraptions.AddBlock(contraptionSet, subPath, -0.75f + blockSpacing);
                if(currentDifficulty > 7)
                {
                    Contraptions.AddBlock(contraptionSet, subPath, -0.75f + blockSpacing * 2);
                }
            }
        }

        // general data for the Challenge system
        difficulty = 2;
        // Range is taken from the outer ring, not from the returned root path.
        range = outerPath.range;

        return path;
    }
}
