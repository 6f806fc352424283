/// <summary>
/// Builds a static root with a rotated line holding two blocks and two short Beat lines, each
/// carrying a circle of four blocks. The Beat lines use offsets 0.99 and 0, the second is rotated
/// by 0.5, and its circle's offset is 0.5 more than the first circle's.
/// </summary>
public class Contraption31 : Contraption
{
	public Contraption31()
	{

 	}
	void AddBlock(ContraptionSet contraptionSet, Path path, float motionOffset, float rotationDir)
	{
		// Forwards to Contraptions.AddBlock without any rotation setup.
		Contraptions.AddBlock(contraptionSet, path, motionOffset);
	}

	void AddCircleBlock(ContraptionSet contraptionSet, Path path, float motionOffset, float rotationDir, float size, bool big)
	{
		var pathCircle = contraptionSet.paths.GetObject();
		pathCircle.Setup(PathTypes.Circle, size, 2);
		pathCircle.SetupMotion(MotionTypes.Loop, motionOffset, rotationDir, 0);
		pathCircle.showDots = false;



		path.AddGizmo(pathCircle);

		if (big)
		{
			// Each of the four eighth-based positions has the circle's motionOffset subtracted;
			// with 0.2, blocks sit at -0.075, 0.175, 0.425 and 0.675.
			AddBlock(contraptionSet, pathCircle, 0.125f - motionOffset, rotationDir);
			AddBlock(contraptionSet, pathCircle, 0.375f - motionOffset, rotationDir);
			AddBlock(contraptionSet, pathCircle, 0.625f - motionOffset, rotationDir);
			AddBlock(contraptionSet, pathCircle, 0.875f - motionOffset, rotationDir);
		} else
		{
			AddBlock(contraptionSet, pathCircle, 0.25f, rotationDir);
			AddBlock(contraptionSet, pathCircle, 0.75f, rotationDir);
		}
		
	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, 4, 2.5f);
		path.SetupMotion(MotionTypes.Loop, 0f, 0, 0);
		path.showDots = false;


		var path2 = contraptionSet.paths.GetObject();
		path2.Setup(PathTypes.Line, 2.25f, 0f);
		path2.SetupMotion(MotionTypes.Loop, 0.5f, 0, 0);
		path2.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path2.showDots = false;
		path.AddGizmo(path2);

		Contraptions.AddBlock(contraptionSet, path2, 0.25f);
		Contraptions.AddBlock(contraptionSet, path2, 0.78f);

		var path3 = contraptionSet.paths.GetObject();
		path3.Setup(PathTypes.Line, 1, 0);
		path3.SetupMotion(MotionTypes.Beat, 0.99f, 1, 0.7f);
		path.AddGizmo(path3);

		// The second circle adds 0.5 to this draw. With 0.2 its offset is 0.7, and its blocks land
		// at -0.575, -0.325, -0.075 and 0.175.
		var offset = random.Float(0.5f);
		AddCircleBlock(contraptionSet, path3, offset, random.PlusMin(), 1.5f, true);



		var path4 = contraptionSet.paths.GetObject();
		path4.Setup(PathTypes.Line, 1, 0);
		path4.SetupMotion(MotionTypes.Beat, 0f, 1, 0.7f);
		path4.SetupRotation(MotionTypes.Loop, 0, 0, 0.5f);
		path.AddGizmo(path4);

		AddCircleBlock(contraptionSet, path4, 0.5f + offset, random.PlusMin(), 1.5f, true);


		difficulty = 2;
		range = path.range;

		repeatAllowed = false;

		return path;
	}
}
