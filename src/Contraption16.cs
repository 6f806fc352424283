/// <summary>
/// Assembles one obstacle from nested paths. A line path moving at speed 0.25 carries three circle
/// paths. Each circle gets its own PlusMin draw in the direction slot and holds one block, and the
/// outer line is returned as the root.
/// </summary>
public class Contraption16 : Contraption 
{
	public Contraption16()
	{
	}

	/// <summary>
	/// Builds a line carrying three block circles spaced a third of a loop apart; only the first gets
	/// a random block offset.
	/// </summary>
	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, Defines.CELLS_WIDE * 0.5f + 5, 1);
		// C# evaluates arguments left to right, so Float is drawn before PlusMin. Reordering any
		// random call changes what a given seed builds.
		path.SetupMotion(MotionTypes.Loop, random.Float(), random.PlusMin(), 0.25f);
		path.SetupRotation(MotionTypes.Loop, 0, 0, 0);
		path.showDots = false;

		var pathCircle = contraptionSet.paths.GetObject();
		pathCircle.Setup(PathTypes.Circle, 2, 2);
		pathCircle.SetupMotion(MotionTypes.Loop, 0, random.PlusMin(), 0.35f);
		pathCircle.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path.AddGizmo(pathCircle);

		Contraptions.AddBlock(contraptionSet, pathCircle, random.Float());

		var pathCircle2 = contraptionSet.paths.GetObject();
		pathCircle2.Setup(PathTypes.Circle, 2, 2);
		// Offsets 0, 0.333 and 0.666 place the three circles about a third of a loop apart along
		// the line.
		pathCircle2.SetupMotion(MotionTypes.Loop, 0.333f, random.PlusMin(), 0.35f);
		pathCircle2.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path.AddGizmo(pathCircle2);

		Contraptions.AddBlock(contraptionSet, pathCircle2, 0f);


		var pathCircle3 = contraptionSet.paths.GetObject();
		pathCircle3.Setup(PathTypes.Circle, 2, 2);
		pathCircle3.SetupMotion(MotionTypes.Loop, 0.666f, random.PlusMin(), 0.35f);
		pathCircle3.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path.AddGizmo(pathCircle3);

		Contraptions.AddBlock(contraptionSet, pathCircle3, 0f);

		// The rating is fixed at 2 whatever currentDifficulty is, and range is read from the outer
		// line only after all three circles are attached.
		difficulty = 2;
		range = path.range;

		return path;
	}
}
