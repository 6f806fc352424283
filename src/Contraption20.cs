/// <summary>
/// Builds a static line with a saw at its middle and two short Beat-moving paths, each carrying one
/// blade. The second path and its blade are rotated by 0.5, and the second blade starts at a
/// randomly later offset.
/// </summary>
public class Contraption20 : Contraption
{
	public Contraption20()
	{

 	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, 7, 1);
		path.SetupMotion(MotionTypes.Loop, 0, 0, 0);
		path.showDots = false;

		Contraptions.AddSaw(contraptionSet, path, 0.5f);

		// The first blade's motion offset.
		var bladeOffset = random.Float();

		var pathBlade = contraptionSet.paths.GetObject();
		pathBlade.Setup(PathTypes.Line, 1.1f, 0);
		// Beat offsets 0.13 and 0.87 sit symmetrically around 0.5, since 0.13 + 0.87 = 1.
		pathBlade.SetupMotion(MotionTypes.Beat, 0.13f, 1f, 0.75f);
		pathBlade.showDots = false;

		path.AddGizmo(pathBlade);
		Contraptions.AddBlade(contraptionSet, pathBlade, bladeOffset, MotionTypes.Loop, 0, 0, 0, true);


		var pathBlade2 = contraptionSet.paths.GetObject();
		pathBlade2.Setup(PathTypes.Line, 1.1f, 0);
		pathBlade2.SetupMotion(MotionTypes.Beat, 0.87f, 1f, 0.75f);
		pathBlade2.SetupRotation(MotionTypes.Loop, 0, 0, 0.5f);
		pathBlade2.showDots = false;
		path.AddGizmo(pathBlade2);

		// The second blade trails the first by a Range draw between 0.25 and 0.75. The sum can
		// pass 1; for example, 0.9 + 0.6 = 1.5.
		bladeOffset += random.Range(0.25f, 0.75f);

		Contraptions.AddBlade(contraptionSet, pathBlade2, bladeOffset, MotionTypes.Loop, 0, 0, 0.5f, true);

		


		difficulty = 1;
		range = path.range;

		return path;
	}
}
