/// <summary>
/// Builds a static line with three blocks and a looping circle of saws whose count grows with
/// currentDifficulty.
/// </summary>
public class Contraption27 : Contraption
{
	public Contraption27()
	{

 	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, 4, 2);
		path.SetupMotion(MotionTypes.Loop, 0f, 0, 0);
		path.SetupRotation(MotionTypes.Loop, 0, 0, 0);
		path.showDots = false;


		

		var pathSaw3 = contraptionSet.paths.GetObject();
		pathSaw3.Setup(PathTypes.Circle, 2, 0);
		pathSaw3.SetupMotion(MotionTypes.Loop, 0.5f, random.PlusMin(), 0.5f);
		pathSaw3.SetupRotation(MotionTypes.Loop, 1, 1, 0.5f);
		pathSaw3.showDots = true;
		path.AddGizmo(pathSaw3);

		var count = 2;

		// The thresholds are strict: 2 saws up to difficulty 4, 3 saws above 4, and 4 saws above
		// 8. count never drops below 2, so step is always a finite fraction.
		if (currentDifficulty > 4)
		{
			count++;
		}

		if (currentDifficulty > 8)
		{
			count++;
		}

		// For example, difficulty 6 gives count 3 and saws at 0, 0.333 and 0.667.
		var step = 1f / count;

		for (int i = 0; i < count; i++)
		{
			Contraptions.AddSaw(contraptionSet, pathSaw3, i * step);
		}

		Contraptions.AddBlock(contraptionSet, path, 0f);
		Contraptions.AddBlock(contraptionSet, path, 0.5f);
		Contraptions.AddBlock(contraptionSet, path, 0.99f);

		difficulty = 2;
		range = path.range;

		return path;
	}
}
