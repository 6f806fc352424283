/// <summary>
/// Builds a static root holding two rows of eight short ping-pong lines, each line carrying one
/// blade, and a third line with six blocks. The blade rows differ by 0.5 in blade rotation offset
/// and by 0.99 in their own start offset, and every offset is staggered in steps of 0.125.
/// </summary>
public class Contraption26 : Contraption
{
	public Contraption26()
	{

 	}


	void AddLine(ContraptionSet contraptionSet, Path path, float motionOffset, float motionOffsetBlade, bool left, float currentDifficulty)
	{
		var pathLine = contraptionSet.paths.GetObject();
		pathLine.Setup(PathTypes.Line, 1.5f, 0);
		pathLine.SetupMotion(MotionTypes.PingPong, motionOffset, 1, 0.8f);
		pathLine.SetupRotation(MotionTypes.Loop, 0, 0, 0);
		pathLine.showDots = true;


		path.AddGizmo(pathLine);

		// left gives the blade rotation offset 0; otherwise it gets 0.5.
		Contraptions.AddBlade(contraptionSet, pathLine, motionOffsetBlade, MotionTypes.Loop, 1, 0, left ? 0f : 0.5f, true);
	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Line, 5.5f, 4);
		path.SetupMotion(MotionTypes.Loop, 0f, 0, 0);
		path.SetupRotation(MotionTypes.Loop, 0, 0, 0);
		path.showDots = false;



		var path2 = contraptionSet.paths.GetObject();
		path2.Setup(PathTypes.Line, 7.5f, 4);
		path2.SetupMotion(MotionTypes.Loop, 0f, 0, 0);
		path2.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path2.showDots = false;
		path.AddGizmo(path2);


		var path3 = contraptionSet.paths.GetObject();
		path3.Setup(PathTypes.Line, 7.5f, 4);
		path3.SetupMotion(MotionTypes.Loop, 0.99f, 0, 0);
		path3.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path3.showDots = false;
		path.AddGizmo(path3);

		for (int i = 0; i < 8; i++)
		{
			// In the first row, motion offsets are 0.05, 0.175 … 0.925 and blade offsets are 1,
			// 0.875 … 0.125. Each line starts one eighth later while its blade starts one eighth
			// earlier.
			AddLine(contraptionSet, path2, 0.125f * i + 0.05f, 1 - 0.125f * i, true, currentDifficulty);
		}

		for (int i = 0; i < 8; i++)
		{
			// These are the first row's numbers minus 0.99, the offset path3 itself is given:
			// -0.94, -0.815 … -0.065.
			AddLine(contraptionSet, path3, 0.125f * i - 0.99f + 0.05f, 1 - 0.125f * i, false, currentDifficulty);
		}



		var path4 = contraptionSet.paths.GetObject();
		path4.Setup(PathTypes.Line, 7.5f, 4);
		path4.SetupMotion(MotionTypes.Loop, 0.5f, 0, 0);
		path4.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);
		path4.showDots = false;
		path.AddGizmo(path4);

		for (int i = 0; i < 8; i++)
		{
			// Skips i = 2 and i = 5, leaving six blocks at -0.45, -0.325, -0.075, 0.05, 0.3 and
			// 0.425. The -0.5 matches path4's own 0.5 offset.
			if ((i + 1) % 3 != 0)
			{
				Contraptions.AddBlock(contraptionSet, path4, i * 0.125f - 0.5f + 0.05f);
			}
			
		}


		difficulty = 6;
		range = path.range;

		repeatAllowed = false;

		return path;
	}
}
