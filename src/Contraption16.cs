public class Contraption16 : Contraption 
{
	public Contraption16()
	{
	}

	/// <summary>
	/// Builds a line carrying three saw-circles spaced a third of a loop apart; only the first gets
	/// a random block offset.
	/// </summary>
	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, Defines.CELLS_WIDE * 0.5f + 5, 1);
		// Random start and direction vary the layout per seed while speed stays fixed.
		path.SetupMotion(MotionTypes.Loop, random.Float(), random.PlusMin(), 0.25f);
		path.SetupRotation(MotionTypes.Loop, 0, 0, 0);
		path.showDots = false;

		var pathSaw = contraptionSet.paths.GetObject();
		pathSaw.Setup(PathTypes.Circle, 2, 2);
		pathSaw.SetupMotion(MotionTypes.Loop, 0, random.PlusMin(), 0.35f);
		pathSaw.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path.AddGizmo(pathSaw);

		Contraptions.AddBlock(contraptionSet, pathSaw, random.Float());

		var pathSaw2 = contraptionSet.paths.GetObject();
		pathSaw2.Setup(PathTypes.Circle, 2, 2);
		// 0.333 and 0.666 split the loop into thirds, so the three circles stay evenly spaced.
		pathSaw2.SetupMotion(MotionTypes.Loop, 0.333f, random.PlusMin(), 0.35f);
		pathSaw2.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path.AddGizmo(pathSaw2);

		Contraptions.AddBlock(contraptionSet, pathSaw2, 0f);


		var pathSaw3 = contraptionSet.paths.GetObject();
		pathSaw3.Setup(PathTypes.Circle, 2, 2);
		pathSaw3.SetupMotion(MotionTypes.Loop, 0.666f, random.PlusMin(), 0.35f);
		pathSaw3.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path.AddGizmo(pathSaw3);

		Contraptions.AddBlock(contraptionSet, pathSaw3, 0f);

		// Fixed rating; currentDifficulty does not change this layout.
		difficulty = 2;
		range = path.range;

		return path;
	}
}
