/// <summary>
/// Builds a line with speed 0 that carries three circle paths, set up with sizes 0, 2 and 4 and
/// holding one, two and three evenly spaced saws. All three circles share one direction draw, which
/// is negated for the middle circle.
/// </summary>
public class Contraption17 : Contraption
{
	public Contraption17()
	{
	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, Defines.CELLS_WIDE, 1);
		path.SetupMotion(MotionTypes.Loop, 0, 0, 0);
		path.SetupRotation(MotionTypes.Loop, 0, 0, 0);
		path.showDots = false;

		// This single draw feeds all three circles, so their relative directions stay the same for
		// every seed.
		var direction = random.PlusMin();

		var path2 = contraptionSet.paths.GetObject();
		path2.Setup(PathTypes.Circle, 0, 0);
		path2.SetupMotion(MotionTypes.Loop, 0.5f, direction, 0);
		path2.SetupRotation(MotionTypes.Loop, 0, 0, 0);
		path.AddGizmo(path2);

		Contraptions.AddSaw(contraptionSet, path2, random.Float());



		var path3 = contraptionSet.paths.GetObject();
		path3.Setup(PathTypes.Circle, 2, 2);
		path3.SetupMotion(MotionTypes.Loop, 0.5f, -direction, 0.45f);
		path3.SetupRotation(MotionTypes.Loop, 0, 0, 0);
		path.AddGizmo(path3);

		var offset = random.Float();

		Contraptions.AddSaw(contraptionSet, path3, offset);
		// Adding 0.5 puts the second saw half a loop behind the first; for example, offset 0.3
		// gives 0.3 and 0.8.
		Contraptions.AddSaw(contraptionSet, path3, offset + 0.5f);


		var path4 = contraptionSet.paths.GetObject();
		path4.Setup(PathTypes.Circle, 4, 4);
		path4.SetupMotion(MotionTypes.Loop, 0.5f, +direction, 0.35f);
		path4.SetupRotation(MotionTypes.Loop, 0, 0, 0);
		path.AddGizmo(path4);
		offset = random.Float();

		Contraptions.AddSaw(contraptionSet, path4, offset);
		// Steps of 0.333 spread the three saws a third apart; for example, 0.1 gives 0.1, 0.433
		// and 0.766.
		Contraptions.AddSaw(contraptionSet, path4, offset + 0.333f);
		Contraptions.AddSaw(contraptionSet, path4, offset + 0.666f);

		difficulty = 4;
		range = path.range;

		return path;
	}
}
