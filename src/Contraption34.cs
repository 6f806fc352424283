/*
 * Builds three parallel moving lines, each carrying four blades, attached to a root line path, and
 * returns that root for the challenge system. The root path has a motion speed of 0 and a rotation
 * value of 0.25. AddLine creates each moving line with its own motion offset and direction, then
 * places its blades.
 */
using UnityEngine;

public class Contraption34 : Contraption
{
    /// <summary>
    /// Creates one 9.5-long line sub-path under the given parent, looping at a random speed between
    /// 0.2 and 0.3, then adds four blades to it.
    /// </summary>
    void AddLine(ContraptionSet contraptionSet, NMSeededRandom random, Path path, float motionOffset, bool left, float rotation, float moveDirection)
    {
        Path subPath = contraptionSet.paths.GetObject();
        subPath.Setup(PathTypes.Line, 9.5f, 0);
        subPath.SetupMotion(MotionTypes.Loop, motionOffset, moveDirection, random.Range(0.2f, 0.3f));
        subPath.SetupRotation(MotionTypes.Loop, 0, 0, rotation);
        subPath.showDots = true;
        path.AddGizmo(subPath);

        // Blades sit at pos, pos+0.185, pos+0.5 and pos+0.685, which gives two close pairs half a
        // loop apart; for example, pos 0.4 gives 0.4, 0.585, 0.9 and 1.085. Each blade gets
        // -rotation, the negative of its line's rotation value.
        float pos = random.Float(1);
        Contraptions.AddBlade(contraptionSet, subPath, pos, MotionTypes.Loop, 1, 0, -rotation, true);
        Contraptions.AddBlade(contraptionSet, subPath, 0.185f + pos, MotionTypes.Loop, 1, 0, -rotation, true);
        Contraptions.AddBlade(contraptionSet, subPath, 0.5f + pos, MotionTypes.Loop, 1, 0, -rotation, true);
        Contraptions.AddBlade(contraptionSet, subPath, 0.685f + pos, MotionTypes.Loop, 1, 0, -rotation, true);
    }
    public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
    {
        bool left = random.Int(100) < 50;

        Path path = contraptionSet.paths.GetObject();
        path.Setup(PathTypes.Line, 4, 5);
        path.SetupMotion(MotionTypes.Loop, 0, 0, 0);
        path.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
        path.showDots = false;

        // A single random rotation in the range ±0.025 is shared by all three lines, so they keep
        // the same small tilt.
        float rotation = random.Range(-0.025f, 0.025f);

        // The offsets 0, 0.5 and 0.99 with directions -1, 1, -1 make neighbouring lines move in
        // opposite directions.
        AddLine(contraptionSet, random, path, 0, left, rotation, -1);
        AddLine(contraptionSet, random, path, 0.5f, left, rotation, 1);
        AddLine(contraptionSet, random, path, 0.99f, left, rotation, -1);

        // general data for the Challenge system
        difficulty = 3;
        range = path.range;

        return path;
    }
}
