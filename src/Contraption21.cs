/// <summary>
/// Builds a point holding one ping-pong line with a block. From currentDifficulty 5 upward it adds
/// a second such line a quarter ahead in both motion and rotation offset.
/// </summary>
public class Contraption21 : Contraption
{
	public Contraption21()
	{

 	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Point, 0, 0);
		path.showDots = false;

		// Both lines rotate with this one direction draw, so they never turn against each other.
		var direction = random.PlusMin();

		var path2 = contraptionSet.paths.GetObject();
		path2.Setup(PathTypes.Line, 3, 3);
		path2.SetupMotion(MotionTypes.PingPong, 0, 0.75f, 1f);
		path2.SetupRotation(MotionTypes.Loop, direction, 0.2f, 0);
		path.AddGizmo(path2);

		Contraptions.AddBlock(contraptionSet, path2, 0);

		// At 4.9 only one line is built; at exactly 5 the second line is added.
		if (currentDifficulty >= 5)
		{
			var path3 = contraptionSet.paths.GetObject();
			path3.Setup(PathTypes.Line, 3, 3);
			path3.SetupMotion(MotionTypes.PingPong, 0.25f, 0.75f, 1f);
			path3.SetupRotation(MotionTypes.Loop, direction, 0.2f, 0.25f);
			path.AddGizmo(path3);

			Contraptions.AddBlock(contraptionSet, path3, 0);

		}

		difficulty = 2;
		range = path.range;

		repeatAllowed = false;

		return path;
	}
}
