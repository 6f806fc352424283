/*
 * Builds a static line with saws at offsets 0 and 0.99 and two looping circles turning opposite
 * ways. Their speed grows with currentDifficulty, and each circle carries five items chosen at
 * random between block and saw.
 */
using UnityEngine;

public class Contraption30 : Contraption
{
	public Contraption30()
	{

 	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var slack = Mathf.Clamp01(currentDifficulty / 8f);
		// slack is currentDifficulty / 8 clamped to 0..1, so speed is 0.2 at difficulty 0, 0.275
		// at 4, and 0.35 from 8 on.
		var speed = NMMath.Lerp(0.2f, 0.35f, slack);

		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, 4, 1);
		path.SetupMotion(MotionTypes.Loop, 0f, 0, 0);
		path.showDots = false;



		var path2 = contraptionSet.paths.GetObject();
		path2.Setup(PathTypes.Circle, 6, 6);
		var direction = -1f;
		path2.SetupMotion(MotionTypes.Loop, 0.99f, direction, speed);

		path.AddGizmo(path2);

		for (int i = 0; i < 5; i++)
		{
			if (random.Int(100) < 50)
			{
				Contraptions.AddBlock(contraptionSet, path2, i * 0.2f);
			} else
			{
				Contraptions.AddSaw(contraptionSet, path2, i * 0.2f);
			}
		}

		Contraptions.AddSaw(contraptionSet, path, 0.99f);



		var path3 = contraptionSet.paths.GetObject();
		path3.Setup(PathTypes.Circle, 6, 6);
		direction = 1f;
		path3.SetupMotion(MotionTypes.Loop, 0f, direction, speed);
		path.AddGizmo(path3);

		for (int i = 0; i < 5; i++)
		{
			// The test is inverted against the first loop: a draw below 50 gives a saw here but a
			// block there. Offsets here run 1, 0.8, 0.6, 0.4 and 0.2.
			if (random.Int(100) < 50)
			{
				Contraptions.AddSaw(contraptionSet, path3, 1- i * 0.2f);
			}
			else
			{
				Contraptions.AddBlock(contraptionSet, path3, 1 - i * 0.2f);
			}
		}

		Contraptions.AddSaw(contraptionSet, path, 0f);

		difficulty = 3;
		range = path.range;

		return path;
	}
}
