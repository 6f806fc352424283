/// <summary>
/// Builds a ping-pong line carrying a saw and two looping blade rings that turn opposite ways. Four
/// blades ride the ring set up with 4 at speed 0.3, five ride the ring set up with 6 at speed 0.2,
/// and each blade turns against its ring.
/// </summary>
public class Contraption32 : Contraption
{
	public Contraption32()
	{

 	}

	

	public override Path InitContraption(ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
	{
		var pathLine = contraptionSet.paths.GetObject();
		pathLine.Setup(PathTypes.Line, 3, 8);
		pathLine.SetupMotion(MotionTypes.PingPong, random.Float(), random.PlusMin(), 0.2f);
		pathLine.SetupRotation(MotionTypes.Loop, 0, 0, 0.25f);

		var pathInnerRing = contraptionSet.paths.GetObject();
		pathInnerRing.Setup(PathTypes.Circle, 4, 0);
		var bladeDir = random.PlusMin();
		// The same offset starts both rings and places the saw on the line.
		var offset = random.Float();
		pathInnerRing.SetupMotion(MotionTypes.Loop, offset, bladeDir, 0.3f);

		pathLine.AddGizmo(pathInnerRing);


		Contraptions.AddSaw(contraptionSet, pathLine, offset);


		var count = 4;
		var step = 1f / count;
		for (int i = 0; i < count; i++)
		{
			// Blades sit at motion offsets 1, 0.75, 0.5 and 0.25, with rotation offsets i * 0.25 +
			// 0.3 minus the ring offset.
			Contraptions.AddBlade(contraptionSet, pathInnerRing, 1 - i * step, MotionTypes.Loop, -bladeDir, 0.3f, i * step + 0.3f - offset, true);
		}

		var pathOpponent = contraptionSet.paths.GetObject();
		pathOpponent.Setup(PathTypes.Circle, 6f, 0);
		pathOpponent.SetupMotion(MotionTypes.Loop, offset, -bladeDir, 0.2f);

		pathLine.AddGizmo(pathOpponent);


		count = 5;
		step = 1f / count;
		for (int i = 0; i < count; i++)
		{
			Contraptions.AddBlade(contraptionSet, pathOpponent, 1 - i * step, MotionTypes.Loop, bladeDir, 0.2f, i * step + 0.3f - offset, true);
		}

		difficulty = 5;
		range = pathLine.range;

		return pathLine;
	}
}
