/*
 * Builds two rows of short blade-bearing ping-pong lines whose count, spacing and phase shift are
 * interpolated from currentDifficulty. A random choice picks between in-sync rows with line speed
 * 0.75 and rows with line speed 0.9 whose second-row blades are offset by 0.5.
 */
using UnityEngine;

public class Contraption29 : Contraption
{
	public Contraption29()
	{

 	}


	void AddLine(ContraptionSet contraptionSet, Path path, float motionOffset, float motionOffsetBlade, bool left, float currentDifficulty, bool inSync)
	{
		var pathLine = contraptionSet.paths.GetObject();
		pathLine.Setup(PathTypes.Line, 1.5f, 0);
		pathLine.SetupMotion(MotionTypes.PingPong, motionOffset, 1, inSync ? 0.75f : 0.9f);
		pathLine.SetupRotation(MotionTypes.Loop, 0, 0, 0);
		pathLine.showDots = true;

		path.AddGizmo(pathLine);
		Contraptions.AddBlade(contraptionSet, pathLine, motionOffsetBlade, MotionTypes.Loop, 1, 0, left ? 0f : 0.5f, true);
	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var inSync = random.PlusMin() < 0;

		// slack is 0 at difficulty 3 or below and 1 at 11 or above; difficulty 7 gives 0.5.
		var slack = Mathf.Clamp01((currentDifficulty - 3) / 8f);


		var phaseStepPerLine = inSync ? NMMath.Lerp(0.06f, 0.1f, slack) : NMMath.Lerp(0.1f, 0.15f, slack);
		var path = contraptionSet.paths.GetObject();

		var startX = NMMath.Lerp(5f, 4.25f, slack);
		// Mathf.RoundToInt rounds halves to the even number. So difficulty 5 (slack 0.25, Lerp
		// 4.5) gives 4 lines, while difficulty 7 gives 5.
		var amount = Mathf.RoundToInt(NMMath.Lerp(4, 6, slack));

		path.Setup(PathTypes.Line, startX, 0);
		path.SetupMotion(MotionTypes.Loop, 0f, 0, 0);
		path.SetupRotation(MotionTypes.Loop, 0, 0, 0);
		path.showDots = false;



		var path2 = contraptionSet.paths.GetObject();
		path2.Setup(PathTypes.Line, 4, 0);
		path2.SetupMotion(MotionTypes.Loop, 0f, 0, 0);
		path2.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path2.showDots = true;
		path.AddGizmo(path2);


		var path3 = contraptionSet.paths.GetObject();
		path3.Setup(PathTypes.Line, 4, 0);
		path3.SetupMotion(MotionTypes.Loop, 0.99f, 0, 0);
		path3.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path3.showDots = true;
		path.AddGizmo(path3);

		var step = 1f / amount;
		var offset = inSync ? 0 : 0.5f;

		for (int i = 0; i < amount; i++)
		{
			// At difficulty 7 with inSync (5 lines, step 0.2, phase 0.08), blade offsets come out
			// as 1, 0.72, 0.44, 0.16 and -0.12.
			AddLine(contraptionSet, path2, step * i + 0.05f, (1 - (step * i)) - i * phaseStepPerLine, true, currentDifficulty, inSync);
		}

		for (int i = 0; i < amount; i++)
		{
			// Motion offsets subtract path3's own 0.99. When not in sync, each blade offset is 0.5
			// more than the matching line's in the path2 row.
			AddLine(contraptionSet, path3, step * i - 0.99f + 0.05f, (1 - (step * i)) - i * phaseStepPerLine + offset, false, currentDifficulty, inSync);
		}



		var path4 = contraptionSet.paths.GetObject();
		path4.Setup(PathTypes.Line, 7.5f, 4.5f);
		path4.SetupMotion(MotionTypes.Loop, 0.5f, 0, 0);
		path4.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path4.showDots = false;
		path.AddGizmo(path4);


		difficulty = 3;
		range = path.range;

		repeatAllowed = false;

		return path;
	}
}
