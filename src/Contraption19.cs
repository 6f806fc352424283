/// <summary>
/// Builds a looping line carrying two circle paths half a loop apart, each holding four blocks at
/// quarter offsets. The helpers give every block the negated direction of the circle it rides on.
/// </summary>
public class Contraption19 : Contraption
{
	public Contraption19()
	{

 	}

	void AddBlock(ContraptionSet contraptionSet, Path path, float motionOffset, float rotationDir)
	{
		// Negating rotationDir sets the block turning opposite to its circle, and 0.4 matches the
		// speed AddCircleBlock gives the circle.
		var block = Contraptions.AddBlock(contraptionSet, path, motionOffset);
		block.SetupRotation(MotionTypes.Loop, -rotationDir, 0.4f, 0.125f);
	}

	void AddCircleBlock(ContraptionSet contraptionSet, Path path, float motionOffset, float rotationDir)
	{
		var pathCircle = contraptionSet.paths.GetObject();
		pathCircle.Setup(PathTypes.Circle, 1.5f, 1.5f);
		pathCircle.SetupMotion(MotionTypes.Loop, motionOffset, rotationDir, 0.4f);
		pathCircle.showDots = true;

		path.AddGizmo(pathCircle);

		AddBlock(contraptionSet, pathCircle, 0, rotationDir);
		AddBlock(contraptionSet, pathCircle, 0.25f, rotationDir);
		AddBlock(contraptionSet, pathCircle, 0.50f, rotationDir);
		AddBlock(contraptionSet, pathCircle, 0.75f, rotationDir);
	}
	
	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
			var path = contraptionSet.paths.GetObject();
			path.Setup(PathTypes.Line, 7, 1);
			// Float for the offset is drawn before PlusMin for the direction.
			path.SetupMotion(MotionTypes.Loop, random.Float(), random.PlusMin(), 0.3f);
			path.showDots = true;

		

		// Each call takes its own PlusMin draw, so the two circles can turn the same way or
		// opposite ways.
		AddCircleBlock(contraptionSet, path, 0, random.PlusMin());
		AddCircleBlock(contraptionSet, path, 0.5f, random.PlusMin());


		difficulty = 2;
		range = path.range;

		return path;
	}
}
