/// <summary>
/// Builds a static line carrying four ping-pong lines, each tilted 0.125 one way and holding one
/// blade. One Int draw picks the tilt side for all four lines, and currentDifficulty decides
/// whether the blade shares that tilt.
/// </summary>
public class Contraption24 : Contraption
{
	public Contraption24()
	{

 	}

	void AddLine(ContraptionSet contraptionSet, NMSeededRandom random, Path path, float motionOffset, bool left, float currentDifficulty)
	{
		var pathLine = contraptionSet.paths.GetObject();
		pathLine.Setup(PathTypes.Line, 5, 0);
		pathLine.SetupMotion(MotionTypes.PingPong, motionOffset, 1, random.Range(0.25f, 0.45f));
		pathLine.SetupRotation(MotionTypes.Loop, 0, 0, left ? 0.125f : -0.125f);
		pathLine.showDots = true;


		path.AddGizmo(pathLine);



		// blade


		if (currentDifficulty > 5)
		{
			Contraptions.AddBlade(contraptionSet, pathLine, random.Float(), MotionTypes.Loop, 1, 0, left ? 0.125f : -0.125f, true);
		} else
		{
			Contraptions.AddBlade(contraptionSet, pathLine, random.Float(), MotionTypes.Loop, 1, 0, left ? -0.125f : 0.125f, true);
		}
	}
	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var left = random.Int(100) < 50;

		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, 6.5f, 5);
		path.SetupMotion(MotionTypes.Loop, 0f, 0, 0);
		path.showDots = false;


		AddLine(contraptionSet, random, path, 0, left, currentDifficulty);
		AddLine(contraptionSet, random, path, 0.33f, left, currentDifficulty);
		AddLine(contraptionSet, random, path, 0.66f, left, currentDifficulty);
		AddLine(contraptionSet, random, path, 0.99f, left, currentDifficulty);


		

		difficulty = 3;
		range = path.range;

		repeatAllowed = false;

		return path;
	}
}
