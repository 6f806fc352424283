/// <summary>
/// Builds a static line rotated by 0.25 carrying four short ping-pong lines that alternate saw,
/// block, saw, block. Each line gets a random speed and a random hazard offset.
/// </summary>
public class Contraption23 : Contraption
{
	public Contraption23()
	{

 	}

	void AddLine(ContraptionSet contraptionSet, NMSeededRandom random, Path path, float motionOffset, bool saw)
	{
		var pathLine = contraptionSet.paths.GetObject();
		pathLine.Setup(PathTypes.Line, 4, 0);
		// Range is drawn here before the Float below, so each line consumes two draws in call
		// order.
		pathLine.SetupMotion(MotionTypes.PingPong, motionOffset, 1, random.Range(0.2f, 0.4f));
		pathLine.showDots = true;


		path.AddGizmo(pathLine);

		if (saw)
		{
			Contraptions.AddSaw(contraptionSet, pathLine, random.Float());
		} else
		{

			Contraptions.AddBlock(contraptionSet, pathLine, random.Float());
		}
	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, 3, 4);
		path.SetupMotion(MotionTypes.Loop, 0f, 0, 0);
		path.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path.showDots = false;


		// Motion offsets step by 0.33, so the four lines start staggered along the parent.
		AddLine(contraptionSet, random, path, 0f, true);
		AddLine(contraptionSet, random, path, 0.33f, false);
		AddLine(contraptionSet, random, path, 0.66f, true);
		AddLine(contraptionSet, random, path, 0.99f, false);


		difficulty = 1;
		range = path.range;

		return path;
	}
}
