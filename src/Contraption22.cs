/// <summary>
/// Builds a point holding a looping circle with ten saws, plus two blades placed on the point
/// itself. The saws form two identical clusters half a loop apart.
/// </summary>
public class Contraption22 : Contraption
{
	public Contraption22()
	{

 	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Point, 0, 0);
		path.showDots = false; 

		var pathSaw = contraptionSet.paths.GetObject();
		pathSaw.Setup(PathTypes.Circle, 5, 6);
		// The circle's start offset and direction are random, but the saw spacing on the circle is
		// fixed.
		var offset = random.Float();
		pathSaw.SetupMotion(MotionTypes.Loop, offset, random.PlusMin(), 0.2f);

		path.AddGizmo(pathSaw);

		Contraptions.AddSaw(contraptionSet, pathSaw, 0);
		Contraptions.AddSaw(contraptionSet, pathSaw, 0.0625f);
		Contraptions.AddSaw(contraptionSet, pathSaw, 0.125f);
		// 1 / 4f is float division because 4f is a float, so this evaluates to 0.25 rather than
		// integer 0.
		Contraptions.AddSaw(contraptionSet, pathSaw, 1 /4f);
		Contraptions.AddSaw(contraptionSet, pathSaw, 3 /8f );
		Contraptions.AddSaw(contraptionSet, pathSaw, 1 / 2f);
		// The second cluster repeats the first shifted by 0.5: 0, 0.0625, 0.125, 0.25 and 0.375
		// become 0.5, 0.5625, 0.625, 0.75 and 0.875.
		Contraptions.AddSaw(contraptionSet, pathSaw, 0.5f + 0.0625f);
		Contraptions.AddSaw(contraptionSet, pathSaw, 0.5f + 0.125f);
		Contraptions.AddSaw(contraptionSet, pathSaw, 3/ 4f );
		Contraptions.AddSaw(contraptionSet, pathSaw, 7 / 8f );

	

		var path2 = contraptionSet.paths.GetObject();
		path2.Setup(PathTypes.Line, 8, 0);
		path.AddGizmo(path2);

		var direction = random.PlusMin();
		var offset2 = random.Float();

		Contraptions.AddBlade(contraptionSet, path, 0.5f, MotionTypes.Loop, direction, 0.5f, offset2, true);
		// This blade has the same settings as the first except that its last offset is 0.5 further
		// on.
		Contraptions.AddBlade(contraptionSet, path, 0.5f, MotionTypes.Loop, direction, 0.5f, offset2 + 0.5f, true);


		difficulty = 4;
		range = path.range;

		return path;
	}
}
