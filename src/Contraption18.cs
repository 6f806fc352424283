/// <summary>
/// Builds two saw lines under a root line that gets no motion or rotation setup. Each line loops at
/// speed 0.4 with its own direction draw, and their rotation offsets of 0.125 and -0.125 differ by
/// a quarter.
/// </summary>
public class Contraption18 : Contraption
{
	public Contraption18()
	{

 	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty) 
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, 0, 0);
		path.showDots = false;

		var path2 = contraptionSet.paths.GetObject();
		path2.Setup(PathTypes.Line, Defines.CELLS_WIDE * 0.5f + 3, 5);
		path2.SetupMotion(MotionTypes.Loop, 0, random.PlusMin(), 0.4f);
		path2.SetupRotation(MotionTypes.Loop, 0, 0, 0.125f);
		path2.showDots = true;
		path.AddGizmo(path2);

		Contraptions.AddSaw(contraptionSet, path2, 0.33f);
		Contraptions.AddSaw(contraptionSet, path2, 0.66f );
		Contraptions.AddSaw(contraptionSet, path2, 0.99f);



		var path3 = contraptionSet.paths.GetObject();
		path3.Setup(PathTypes.Line, Defines.CELLS_WIDE * 0.5f + 3, 5);
		path3.SetupMotion(MotionTypes.Loop, 0, random.PlusMin(), 0.4f);
		path3.SetupRotation(MotionTypes.Loop, 0, 0, -0.125f);
		path3.showDots = true;
		path.AddGizmo(path3);

		// Shifts path3's saws by 0.15 so they do not line up with path2's: they sit at 0.48, 0.81
		// and 1.14 against 0.33, 0.66 and 0.99.
		float offset = 0.15f;

		Contraptions.AddSaw(contraptionSet, path3, 0.33f + offset);
		Contraptions.AddSaw(contraptionSet, path3, 0.66f + offset);
		Contraptions.AddSaw(contraptionSet, path3, 0.99f + offset);

		difficulty = 3;
		range = path.range;

		return path;
	}
}
