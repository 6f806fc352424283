/// <summary>
/// Builds a ping-pong line with a block, plus an attached looping circle carrying five evenly
/// spaced blades that turn against the circle's direction.
/// </summary>
public class Contraption25 : Contraption
{
	public Contraption25()
	{

 	}

	
	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, 4, 4.5f);
		path.SetupMotion(MotionTypes.PingPong, random.Float(), random.PlusMin(), 0.2f);

		var pathCircle = contraptionSet.paths.GetObject();
		pathCircle.Setup(PathTypes.Circle, 4.5f, 0);
		var bladeDir = random.PlusMin();
		var offset = random.Float();
		pathCircle.SetupMotion(MotionTypes.Loop, offset, bladeDir, 0.3f);

		path.AddGizmo(pathCircle);


		var block = Contraptions.AddBlock(contraptionSet, path, offset);
		block.SetupRotation(MotionTypes.PingPong, 1, 0.2f, 0);

		var count = 5;
		var step = 1f / count;

		for (int i = 0; i < count; i++)
		{
			// Motion offsets run 1, 0.8, 0.6, 0.4 and 0.2. Rotation offsets add 0.3 minus the
			// circle's offset, so offset 0.3 gives 0, 0.2, 0.4, 0.6 and 0.8.
			Contraptions.AddBlade(contraptionSet, pathCircle, 1 - i * step, MotionTypes.Loop, -bladeDir, 0.3f, i * step + 0.3f - offset, true);
		}

		

		difficulty = 4;
		range = path.range;

		return path;
	}
}
