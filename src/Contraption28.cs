/*
 * Builds a circle path whose speed rises with currentDifficulty, plus two short Beat lines that
 * each carry a block. Each line's rotation reuses the circle's direction, speed and offset. Each
 * block's rotation uses the negated direction and a negated offset.
 */
using UnityEngine;

public class Contraption28 : Contraption
{
	public Contraption28()
	{

 	}

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var pathOffset = random.Float();
		var pathDirection = random.PlusMin();
		// Speed climbs 0.025 per difficulty point from 0.1 and is capped at 0.35, which is reached
		// at difficulty 10; difficulty 4 gives 0.2.
		var speed = 0.1f + currentDifficulty * 0.025f;
		speed = Mathf.Min(speed, 0.35f);

		var path = contraptionSet.paths.GetObject();
		path.Setup(PathTypes.Circle, 2 + 1 / 8f, 4);
		path.SetupMotion(MotionTypes.Loop, pathOffset, pathDirection, speed);
		path.showDots = false;

		var path2 = contraptionSet.paths.GetObject();
		path2.Setup(PathTypes.Line, 1 + 1 / 8f, 0);
		path2.SetupMotion(MotionTypes.Beat, 0, 1, 1);
		path2.SetupRotation(MotionTypes.Loop, pathDirection, speed, pathOffset);

		path.AddGizmo(path2);

		var block = Contraptions.AddBlock(contraptionSet, path2, pathOffset);
		block.SetupRotation(MotionTypes.Loop, -pathDirection, speed, -pathOffset);


		var path3 = contraptionSet.paths.GetObject();
		path3.Setup(PathTypes.Line, 1 + 1 / 8f, 0);
		path3.SetupMotion(MotionTypes.Beat, 1 / 2f, 1, 1);
		// path3 is half a turn ahead of path2 in both Beat offset and rotation offset.
		path3.SetupRotation(MotionTypes.Loop, pathDirection, speed, pathOffset + (1/2f));

		path.AddGizmo(path3);

		var block2 = Contraptions.AddBlock(contraptionSet, path3, pathOffset + 1 / 2f);
		block2.SetupRotation(MotionTypes.Loop, -pathDirection, speed, -pathOffset + (1 / 2f));


		difficulty = 3;
		range = path.range;

		return path;
	}
}
