using UnityEngine;

public class Contraption33 : Contraption
{
    public Contraption33() : base()
    {
    }
    public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
    {
        // Difficulty is normalised over 0..8 and clamped, so any value of 8 or above gives the
        // fastest setting; 4 gives 0.5 and a speed of 0.225.
        float difficulty01 = Mathf.Clamp01(currentDifficulty / 8);
        // set up some variables based on difficulty
        float motionSpeed = NMMath.Lerp(0.15f, 0.3f, difficulty01);
        // move direction
        float moveDirection = random.PlusMin();

        // first path is the main path that's going to carry the slave paths
        Path path_root = contraptionSet.paths.GetObject();
        // circular path is the basis
        path_root.Setup(PathTypes.Circle, 4, 7);
        // setup movement of our main path
        path_root.SetupMotion((random.PlusMin() < 0 ? MotionTypes.Loop : MotionTypes.Loop),
                              random.Float(1), // start anywhere in the motion time, not only at the beginning
                              moveDirection, motionSpeed);
        path_root.showDots = true;

        // Both inner rings spin opposite to the root and carry four blades each; they differ only
        // by a half-turn start offset.
        Path path1 = contraptionSet.paths.GetObject();
        path1.Setup(PathTypes.Circle, 2, 0);
        float rotationOffset = 0;
        path1.SetupMotion(MotionTypes.Loop, rotationOffset, -moveDirection, 0.3f);
        path1.showDots = false;
        path_root.AddGizmo(path1);

        int numBlades = 4;
        // Four blades spaced a quarter apart: positions 1.0, 0.75, 0.5 and 0.25.
        float dst = 1.0f / numBlades;
        for (int i = 0; i < numBlades; i++)
        {
            // Subtracting rotationOffset from the blade's start cancels the ring's own start
            // offset, so both rings keep the same blade phase relative to their motion.
            Contraptions.AddBlade(contraptionSet, path1, 1.0f - (i * dst), MotionTypes.Loop, moveDirection, 0.3f, i * dst + 0.3f - rotationOffset, true);
        }

        Path path2 = contraptionSet.paths.GetObject();
        path2.Setup(PathTypes.Circle, 2, 0);
        // Starting this ring half a loop later puts it opposite the first ring on the root circle.
        rotationOffset = 0.5f;
        path2.SetupMotion(MotionTypes.Loop, rotationOffset, -moveDirection, 0.3f);
        path2.showDots = false;
        path_root.AddGizmo(path2);

        numBlades = 4;
        dst = 1.0f / numBlades;
        for (int i = 0; i < numBlades; i++)
        {
            Contraptions.AddBlade(contraptionSet, path2, 1.0f - (i * dst), MotionTypes.Loop, moveDirection, 0.3f, i * dst + 0.3f - rotationOffset, true);
        }

        // general data for the Challenge system
        difficulty = 2;
        // The range is taken from the root path, which encloses both rings.
        range = path_root.range;
        repeatAllowed = false;

        return path_root;
    }
}
