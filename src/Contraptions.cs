/*
 * Holds a static catalogue of 36 contraption builders and picks one to fit a difficulty window and
 * an amount of space. The constructor runs every builder once at difficulty 0 to learn the
 * smallest and largest range. Init then reseeds the generator for a run, and GetRandomContraption
 * scans the list from a random start. The static AddBlade, AddSaw and AddBlock helpers let each
 * builder take a gizmo from the shared pools, set it up and attach it to a path.
 */
using System;
using System.Collections.Generic;


public class Contraptions
{
	private NMSeededRandom _random;

	/// <summary>
	/// Count of contraptions handed out since the last Init; random difficulty bumps need it above
	/// 1.
	/// </summary>
	private int _nrOfContraptionsCreated;
	
	/// <summary>
	/// Seeded with 999 and 0 so that the first measured range replaces both.
	/// </summary>
	public float _minRange;
	public float _maxRange;
	
	/// <summary>
	/// Index of the last contraption handed out, or -1 when there is none. It stops a builder whose
	/// repeatAllowed is false from being picked twice in a row.
	/// </summary>
	public int _previousContraption;

	public Contraptions()
	{
		// The list is static, so clearing it first keeps a second Contraptions instance from
		// adding every builder again.
		_contraptions.Clear();
		
		_contraptions.Add(new Contraption1());
		_contraptions.Add(new Contraption2());
		_contraptions.Add(new Contraption3());
		_contraptions.Add(new Contraption4());
		_contraptions.Add(new Contraption5());
		_contraptions.Add(new Contraption6());
		_contraptions.Add(new Contraption7());
		_contraptions.Add(new Contraption8());
		_contraptions.Add(new Contraption9());
		_contraptions.Add(new Contraption10());
		_contraptions.Add(new Contraption11());
		_contraptions.Add(new Contraption12());
		_contraptions.Add(new Contraption13());
		_contraptions.Add(new Contraption14());
		_contraptions.Add(new Contraption15());
		_contraptions.Add(new Contraption16());
		_contraptions.Add(new Contraption17());
		_contraptions.Add(new Contraption18());
		_contraptions.Add(new Contraption19());
		_contraptions.Add(new Contraption20());
		_contraptions.Add(new Contraption21());
		_contraptions.Add(new Contraption22());
		_contraptions.Add(new Contraption23());
		_contraptions.Add(new Contraption24());
		_contraptions.Add(new Contraption25());
		_contraptions.Add(new Contraption26());
		
		_contraptions.Add(new Contraption27());
		_contraptions.Add(new Contraption28());
		_contraptions.Add(new Contraption29());
		_contraptions.Add(new Contraption30());
		_contraptions.Add(new Contraption31());
		
		_contraptions.Add(new Contraption32());
		
		_contraptions.Add(new Contraption33());
		_contraptions.Add(new Contraption34());
		_contraptions.Add(new Contraption35());
		
		_contraptions.Add(new Contraption36());

		_minRange = 999f;
		_maxRange = 0f;
		
		_previousContraption = -1;
		// A separate set of pools used only for the measuring pass below; the paths and gizmos
		// built here are not handed to the caller.
		ContraptionSet contraptionSet = new ContraptionSet();
		contraptionSet.paths = new ObjectPool<Path>(() => {return new Path();}, 0);
		contraptionSet.saws = new ObjectPool<Saw>(() => {return new Saw();}, 0);
		contraptionSet.blades = new ObjectPool<Blade>(() => {return new Blade();}, 0);
		contraptionSet.blocks = new ObjectPool<Block>(() => {return new Block();}, 0);
		
		_random = new NMSeededRandom();	
		
		// We do this to find the minimum and maximum ranges.
		for (int i = 0; i < _contraptions.Count; i++) {
			// The measuring pass uses difficulty 0, so builders whose path length depends on
			// difficulty report their low-difficulty range. Contraption2, for example, reports the
			// range of its 8.5-long line. This call also sets each builder's difficulty, range and
			// repeatAllowed before any real selection.
			_contraptions[i].InitContraption(contraptionSet, _random, 0f);
			if (_contraptions[i].range > _maxRange) {
				_maxRange = _contraptions[i].range;
			}
			if (_contraptions[i].range < _minRange) {
				_minRange = _contraptions[i].range;
			}
		}
	}
	
	public void Init(int seed)
	{
		// A fresh seeded generator makes the sequence of picks repeatable for a given seed.
		_random = new NMSeededRandom(seed);
		_nrOfContraptionsCreated = 0;
	}

	public Path GetRandomContraption(ContraptionSet contraptionSet,
	                                 float difficultyMin, float difficultyMax, float space)
	{
		// The difficulty bump only happens once at least one game has been played and at least two
		// contraptions have been made this run. It then happens when the generator's Int(100)
		// returns a value below 20.
		if (Stats.instance.gamesPlayed > 0 && _nrOfContraptionsCreated > 1) {
			if (_random.Int(100) < 20) {
				difficultyMax++;
			}
		}
		
		int nrOfContraptions = _contraptions.Count;
		// A random start index with wraparound tries every builder once while varying which match
		// wins. For example, with 36 builders and a start of 30, step 10 checks index 4.
		int startIndex = _random.Int(nrOfContraptions);
		// Get a contraption that fits the difficulty and space.
		for (int i = 0; i < nrOfContraptions; i++) {
			int currentIndex = (startIndex + i) % nrOfContraptions;
			Contraption contraption = _contraptions[currentIndex];
			// The difficulty and range tested here are the values left by this builder's most
			// recent InitContraption call. The constructor's pass supplies them at first. Range
			// counts on both sides, so it is doubled before comparing to space.
			if (contraption.difficulty >= difficultyMin && contraption.difficulty <= difficultyMax &&
			    (contraption.range * 2) <= space) {
				if (contraption.repeatAllowed || 
				    (!contraption.repeatAllowed && _previousContraption != currentIndex)) {
					_previousContraption = currentIndex;
					
					_nrOfContraptionsCreated++;
					// The builder receives the possibly bumped difficultyMax as its difficulty,
					// which can change how many hazards it adds.
					return contraption.InitContraption(contraptionSet, _random, difficultyMax);
				}
			}
		}
		// Returns null when no builder fits the window and space, or when the only fit is a
		// non-repeatable builder that was just used.
		return null;
	}
	
	public static Blade AddBlade(ContraptionSet contraptionSet,
	                      Path path, float motionOffset,
	                      MotionTypes rotationType, float rotationDirection,
	                      float rotationSpeed, float rotationOffset,
	                      bool baseVisible = true)
	{
		// Takes a blade from the pool and sets its rotation. baseVisible lets the builders below
		// show the base on only one blade of a stacked group.
		Blade blade = contraptionSet.blades.GetObject();
		blade.motionOffset = motionOffset;
		blade.SetupRotation(rotationType, rotationDirection,
		                    rotationSpeed, rotationOffset);
		blade.baseVisible = baseVisible;
		path.AddGizmo(blade);
		return blade;
	}
	
	public static Saw AddSaw(ContraptionSet contraptionSet, Path path, float motionOffset)
	{
		Saw saw = contraptionSet.saws.GetObject();
		saw.motionOffset = motionOffset;
		path.AddGizmo(saw);
		return saw;
	}
	
	public static Block AddBlock(ContraptionSet contraptionSet, Path path, float motionOffset)
	{
		Block block = contraptionSet.blocks.GetObject();
		block.motionOffset = motionOffset;
		// Blocks added this way start without rotation, unlike the speed of 1 set in Block's
		// constructor.
		block.rotationSpeed = 0f;
		path.AddGizmo(block);
		return block;
	}
	

	
	
	private static List<Contraption> _contraptions = new List<Contraption>();
}

	public class Contraption1 : Contraption
	{
		public Contraption1() {}
		
		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path path1 = contraptionSet.paths.GetObject();
			// Two, three or four saws go on one circle, spaced evenly by adding 1/n to a shared
			// random offset. That gives two saws up to difficulty 2, three up to 7, and four
			// above. The motion is Loop when Int(100) is below 50, otherwise PingPong.
			path1.Setup(PathTypes.Circle, 3f, 3f);
			path1.SetupMotion((random.Int(100) < 50) ?
			                  MotionTypes.Loop : MotionTypes.PingPong,
			                  random.Float(1f), random.PlusMin(), 0.5f);
			
			float motionOffset = random.Float(1f);
			if (currentDifficulty <= 2f) {
				Contraptions.AddSaw(contraptionSet, path1, motionOffset);
				Contraptions.AddSaw(contraptionSet, path1, motionOffset + 0.5f);
				
			} else if (currentDifficulty <= 7f) {
				Contraptions.AddSaw(contraptionSet, path1, motionOffset);
				Contraptions.AddSaw(contraptionSet, path1, motionOffset + 0.33f);
				Contraptions.AddSaw(contraptionSet, path1, motionOffset + 0.66f);				
			} else {
				Contraptions.AddSaw(contraptionSet, path1, motionOffset);
				Contraptions.AddSaw(contraptionSet, path1, motionOffset + 0.25f);
				Contraptions.AddSaw(contraptionSet, path1, motionOffset + 0.50f);
				Contraptions.AddSaw(contraptionSet, path1, motionOffset + 0.75f);
			}
			
			difficulty = 1;
			range = path1.range;
			return path1;
		}
	}

	public class Contraption2 : Contraption
	{
		public Contraption2() {}

		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path path2 = contraptionSet.paths.GetObject();
			// The line is shorter above difficulty 5, which narrows the range.
			path2.Setup(PathTypes.Line, (currentDifficulty <= 5f) ? 8.5f : 7.5f, 1f);
			path2.SetupMotion(MotionTypes.Loop, random.Float(1f), random.PlusMin(), 0.35f);
			path2.SetupRotation(MotionTypes.Loop, 0f, 0f, random.Range(-0.025f, 0.025f));
			
			float direction1 = random.PlusMin();
			float motionOffset1 = random.Float(1f);
			
			// Two stacks of four blades sit at motion offsets 0 and 0.5. The blades in a stack
			// differ only in rotation offset, by quarters, and only the last blade of each stack
			// shows its base.
			Contraptions.AddBlade(contraptionSet, path2, 0f,
			                      MotionTypes.Loop, direction1, 0.4f,
			                      motionOffset1, false);
			Contraptions.AddBlade(contraptionSet, path2, 0f,
			                      MotionTypes.Loop, direction1, 0.4f,
			                      motionOffset1 + 0.25f, false);
			Contraptions.AddBlade(contraptionSet, path2, 0f,
			                      MotionTypes.Loop, direction1, 0.4f,
			                      motionOffset1 + 0.50f, false);
			Contraptions.AddBlade(contraptionSet, path2, 0f,
			                      MotionTypes.Loop, direction1, 0.4f,
			                      motionOffset1 + 0.75f, true);
			
			// The second stack spins in the opposite direction to the first.
			float direction2 = direction1 * -1f;
			float motionOffset2 = random.Float(1f);
			
			Contraptions.AddBlade(contraptionSet, path2, 0.5f,
			                      MotionTypes.Loop, direction2, 0.4f,
			                      motionOffset2, false);
			Contraptions.AddBlade(contraptionSet, path2, 0.5f,
			                      MotionTypes.Loop, direction2, 0.4f,
			                      motionOffset2 + 0.25f, false);
			Contraptions.AddBlade(contraptionSet, path2, 0.5f,
			                      MotionTypes.Loop, direction2, 0.4f,
			                      motionOffset2 + 0.50f, false);
			Contraptions.AddBlade(contraptionSet, path2, 0.5f,
			                      MotionTypes.Loop, direction2, 0.4f,
			                      motionOffset2 + 0.75f, true);

			difficulty = 1;
			range = path2.range;
			return path2;
		}
	}


	public class Contraption3 : Contraption
	{
		public Contraption3() {}

		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path path1 = contraptionSet.paths.GetObject();
			path1.Setup( PathTypes.Circle, 3f, 3f );
			path1.SetupMotion( MotionTypes.Loop, 0f, random.PlusMin(), 0.5f );
			path1.SetupRotation(MotionTypes.Loop, 0f, 0f, random.Range(-0.025f, 0.025f));
			
			float motionOffset1 = 0.25f;
			
			// Each pair shares a position on the circle, at 0.25 and 0.75, with rotation offsets
			// half a turn apart; only one blade per pair shows its base.
			Contraptions.AddBlade(contraptionSet, path1, motionOffset1 + 0f,
			                      MotionTypes.Loop, 1f, 0.5f, 0f, false);
			Contraptions.AddBlade(contraptionSet, path1, motionOffset1 + 0f,
			                      MotionTypes.Loop, 1f, 0.5f, 0.5f, true);

			
			float motionOffset2 = 0.75f;
			
			Contraptions.AddBlade(contraptionSet, path1, motionOffset2 + 0f,
			                      MotionTypes.Loop, 1f, 0.5f, 0f, false);
			Contraptions.AddBlade(contraptionSet, path1, motionOffset2 + 0f,
			                      MotionTypes.Loop, 1f, 0.5f, 0.5f, true);
			
			difficulty = 2;
			range = path1.range;
			return path1;
		}
	}
	
	public class Contraption4 : Contraption
	{
		public Contraption4() {}
		
		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path path1 = contraptionSet.paths.GetObject();
			// The line is half the grid width plus 2, and difficulty 0 makes this builder eligible
			// in the lowest window. It holds two saws up to difficulty 2 and three above.
			path1.Setup(PathTypes.Line, (Defines.CELLS_WIDE * 0.5f) + 2f, 0f);
			path1.SetupMotion(MotionTypes.Loop, random.Float(1f), random.PlusMin(), 0.5f);
			path1.SetupRotation(MotionTypes.Loop, 0f, 0f, random.Range(-0.025f, 0.025f));
			
			float motionOffset = random.Float(1f);
			
			if (currentDifficulty <= 2f) {
				Contraptions.AddSaw(contraptionSet, path1, motionOffset);
				Contraptions.AddSaw(contraptionSet, path1, motionOffset + 0.5f);
				
			} else {
				Contraptions.AddSaw(contraptionSet, path1, motionOffset);
				Contraptions.AddSaw(contraptionSet, path1, motionOffset + 0.33f);
				Contraptions.AddSaw(contraptionSet, path1, motionOffset + 0.66f);
			}
			
			
			difficulty = 0;
			range = path1.range;
			return path1;
		}
	}
	
	public class Contraption5 : Contraption
	{
		public Contraption5() {}
		
		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path path1 = contraptionSet.paths.GetObject();
			path1.Setup(PathTypes.Line, (Defines.CELLS_WIDE * 0.5f) + 3f, 1f);
			path1.SetupMotion(MotionTypes.Loop, random.Float(1f), random.PlusMin(), 0.5f);
			path1.SetupRotation(MotionTypes.Loop, 0f, 0f, random.Range(-0.02f, 0.02f));
			
			float startPoint1 = random.Float();
			
			float motionOffset = random.Float();
			float motionDirection = random.PlusMin();
			
			// Two blades sit half the line apart with identical rotation settings, so they turn in
			// step.
			Contraptions.AddBlade(contraptionSet, path1, startPoint1, MotionTypes.Loop,
			                      motionDirection, 0.5f, motionOffset, true);
			
			Contraptions.AddBlade(contraptionSet, path1, startPoint1 + 0.5f, MotionTypes.Loop,
			                      motionDirection, 0.5f, motionOffset, true);
			
			difficulty = 1;
			range = path1.range;
			return path1;
		}
	}
	
	public class Contraption6 : Contraption
	{
		public Contraption6() {}
		
		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path path1 = contraptionSet.paths.GetObject();
			path1.Setup(PathTypes.Line, (Defines.CELLS_WIDE * 0.5f) + 3f, 1f);
			path1.SetupMotion(MotionTypes.Loop, random.Float(1f), random.PlusMin(), 0.5f);
			path1.SetupRotation(MotionTypes.Loop, 0f, 0f, random.Range(-0.02f, 0.02f));

			float startPoint1 = random.Float();
			float motionOffset = random.Float();
			float motionDirection = random.PlusMin();
			
			Contraptions.AddBlade(contraptionSet, path1, startPoint1, MotionTypes.Loop,
			                      motionDirection, 0.5f, motionOffset, true);
			// Unlike Contraption5, the second blade turns in the opposite direction to the first.
			Contraptions.AddBlade(contraptionSet, path1, startPoint1 + 0.5f, MotionTypes.Loop,
			                      -motionDirection, 0.5f, motionOffset, true);
			
			difficulty = 1;
			range = path1.range;
			return path1;
		}
	}
	
	public class Contraption7 : Contraption
	{
		public Contraption7() {}
		
		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path parentPath = contraptionSet.paths.GetObject();
			// The outer line does not show its dots and carries a rotating, ping-ponging child
			// line with the blades. It also has saws at motion offsets 0 and 0.99.
			parentPath.Setup(PathTypes.Line, (Defines.CELLS_WIDE * 0.5f), 2f);
			parentPath.SetupMotion(MotionTypes.Loop, 0f, 0f, 0f);
			
			parentPath.showDots = false;
			
			Path path1 = contraptionSet.paths.GetObject();
			path1.Setup(PathTypes.Line, 4f, 4f);
			path1.SetupMotion(MotionTypes.PingPong, 0.5f, random.PlusMin(), 0.25f);
			
			path1.SetupRotation(MotionTypes.Loop, 0f, 0f, 0.25f);
			parentPath.AddGizmo(path1);
			
			// Scales difficulty 2 to 12 onto 0 to 1 for the blade speed; for example, difficulty 7
			// gives 0.5. The result is passed to NMMath.Lerp between 0.5 and 0.65.
			float difficultyPercentage = 
				UnityEngine.Mathf.Clamp01((currentDifficulty - 2f) / 10f);

			float motionOffset = 0f;
			
			float startPoint1 = random.Float();
			float motionDirection1 = random.PlusMin();
			float motionSpeed = NMMath.Lerp(0.5f, 0.65f, difficultyPercentage);
			// Up to difficulty 10 there are three blades a third apart in rotation; above it there
			// are four a quarter apart.
			if (currentDifficulty <= 10f) {
				Contraptions.AddBlade(contraptionSet, path1, motionOffset, MotionTypes.Loop,
				                      motionDirection1, motionSpeed,
				                      startPoint1, false);
				Contraptions.AddBlade(contraptionSet, path1, motionOffset, MotionTypes.Loop,
				                      motionDirection1, motionSpeed,
				                      startPoint1 + 0.33f, false);
				Contraptions.AddBlade(contraptionSet, path1, motionOffset, MotionTypes.Loop,
				                      motionDirection1, motionSpeed,
				                      startPoint1 + 0.66f, true);
			} else {
				Contraptions.AddBlade(contraptionSet, path1, motionOffset, MotionTypes.Loop,
				                      motionDirection1, motionSpeed,
				                      startPoint1, false);
				Contraptions.AddBlade(contraptionSet, path1, motionOffset, MotionTypes.Loop,
				                      motionDirection1, motionSpeed,
				                      startPoint1 + 0.25f, false);
				Contraptions.AddBlade(contraptionSet, path1, motionOffset, MotionTypes.Loop,
				                      motionDirection1, motionSpeed,
				                      startPoint1 + 0.5f, false);
				Contraptions.AddBlade(contraptionSet, path1, motionOffset, MotionTypes.Loop,
				                      motionDirection1, motionSpeed,
				                      startPoint1 + 0.75f, true);
			}
			
			Contraptions.AddSaw(contraptionSet, parentPath, 0f);
			
			Contraptions.AddSaw(contraptionSet, parentPath, 0.99f);

			difficulty = 2;
			range = parentPath.range;
			return parentPath;
		}
	}
	
	
	public class Contraption8 : Contraption
	{
		public Contraption8() {}
		
		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path parentPath = contraptionSet.paths.GetObject();
			parentPath.Setup(PathTypes.Circle, 3f, 4f);
			
			float motionDir = random.PlusMin();
			// motionDir is fixed at 1 here, and each blade's speed depends on whether its random
			// direction matches it.
			motionDir = 1f;

			parentPath.SetupMotion((random.Int(100) < 75) ?
			                  MotionTypes.Loop : MotionTypes.PingPong,
			                  random.Float(1f), random.PlusMin(), 0.5f);
			
			float blade1Dir = random.PlusMin();
			Contraptions.AddBlade(contraptionSet, parentPath, 0f,
			                      MotionTypes.Loop, blade1Dir,
			                      (blade1Dir != motionDir) ? 0.75f : 0.5f ,  random.Float(),
			                      true);
			
			float blade2Dir = random.PlusMin();
			Contraptions.AddBlade(contraptionSet, parentPath, 0.5f,
			                      MotionTypes.Loop, blade2Dir,
			                      (blade2Dir != motionDir) ? 0.75f : 0.5f ,  random.Float(),
			                      true);
			
			difficulty = 2;
			range = parentPath.range;
			return parentPath;
		}
	}
	
	public class Contraption9 : Contraption
	{
		public Contraption9() {}
		
		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path path1 = contraptionSet.paths.GetObject();
			path1.Setup(PathTypes.Line, (Defines.CELLS_WIDE * 0.5f) + 3f, 1f);
			path1.SetupMotion(MotionTypes.Loop, random.Float(1f), random.PlusMin(), 0.3f);
			path1.showDots = true;
			Path path2 = contraptionSet.paths.GetObject();
			// Three small circles ride the line at offsets 0, 0.33 and 0.66. Each carries two
			// blocks on opposite sides, at 0 and 0.5.
			path2.Setup(PathTypes.Circle, 1f, 1f);
			path2.SetupMotion(MotionTypes.Loop, 0.33f, 1f, 0.25f);
			path2.showDots = true;
			path1.AddGizmo(path2);

			Contraptions.AddBlock(contraptionSet, path2, 0f);
			Contraptions.AddBlock(contraptionSet, path2, 0.5f);


			Path path3 = contraptionSet.paths.GetObject();
			path3.Setup(PathTypes.Circle, 1f, 1f);
			path3.SetupMotion(MotionTypes.Loop, 0f, 1f, 0.25f);
			path3.showDots = true;
			path1.AddGizmo(path3);
			
			Contraptions.AddBlock(contraptionSet, path3, 0f);
			Contraptions.AddBlock(contraptionSet, path3, 0.5f);
			
			Path path4 = contraptionSet.paths.GetObject();
			path4.Setup(PathTypes.Circle, 1f, 1f);
			path4.SetupMotion(MotionTypes.Loop, 0.66f, 1f, 0.25f);
			path4.showDots = true;
			path1.AddGizmo(path4);
			
			Contraptions.AddBlock(contraptionSet, path4, 0f);
			Contraptions.AddBlock(contraptionSet, path4, 0.5f);
			
			difficulty = 2;
			range = path1.range;
			return path1;
		}
	}
	
	public class Contraption10 : Contraption
	{
		public Contraption10() {}
		
		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path path1 = contraptionSet.paths.GetObject();
			// The line shortens from 6 to 5.5 above difficulty 12.
			path1.Setup(PathTypes.Line, (currentDifficulty <= 12f) ? 6f : 5.5f, 3f);
			path1.SetupMotion(MotionTypes.Loop, 0f, 0f, 0f);
			path1.showDots = false;
			
			Path path2 = contraptionSet.paths.GetObject();
			path2.Setup(PathTypes.Circle, 3f, 3f);
			float motionDir1 = -1f;
			// The two circles move in opposite directions, -1 here and +1 below. They start at
			// 0.99 and 0.
			path2.SetupMotion(MotionTypes.Loop, 0.99f, motionDir1, 0.4f);
			path1.AddGizmo(path2);
			
			for (int i = 0; i < 5; i++) {
				// Five blades are spaced by 0.2 and turn against their circle's direction. Motion
				// and rotation offsets run opposite ways: for example, i = 2 gives motion offset
				// 0.6 and rotation offset 0.4.
				Contraptions.AddBlade(contraptionSet, path2, 1f - (i * 0.2f),
				                      MotionTypes.Loop, -motionDir1, 0.4f ,
				                      i * 0.2f, true);
			}
			
			Path path3 = contraptionSet.paths.GetObject();
			path3.Setup(PathTypes.Circle, 3f, 3f);
			float motionDir2 = 1f;
			path3.SetupMotion(MotionTypes.Loop, 0f, motionDir2, 0.4f);
			path1.AddGizmo(path3);
			
			for (int i = 0; i < 5; i++) {
				Contraptions.AddBlade(contraptionSet, path3, 1f - (i * 0.2f),
				                      MotionTypes.Loop, -motionDir2, 0.4f ,
				                      i * 0.2f, true);
			}
			
			difficulty = 2;
			range = path1.range;
			return path1;
		}
	}
		
	public class Contraption11 : Contraption
	{
		public Contraption11() {}
		
		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path path1 = contraptionSet.paths.GetObject();
			path1.Setup(PathTypes.Circle, 3f, 4f);
			
			float motionDir = random.PlusMin();
			path1.SetupMotion(MotionTypes.Loop, 0f, motionDir, 0.4f);
			
			// Five blades up to difficulty 4, six above. The spacing is 1/n, so 0.2 for five or
			// about 0.167 for six.
			int nrOfBlades = (currentDifficulty <= 4f) ? 5 : 6;
			float spaceInBetween = 1f / nrOfBlades;
			
			for (int i = 0; i < nrOfBlades; i++) {
				Contraptions.AddBlade(contraptionSet, path1, 1f - (i * spaceInBetween),
				                      MotionTypes.Loop, -motionDir, 0.4f ,
				                      i * spaceInBetween, true);
			}
			
			difficulty = 2;
			range = path1.range;
			return path1;
		}
	}
	
	public class Contraption12 : Contraption
	{
		public Contraption12() {}

		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			float saw1MotionOffset = 0f;
			float saw2MotionOffset = 0f;
			float saw3MotionOffset = 0f;
			float saw4MotionOffset = 0f;
			
			// One of three cases links one saw's offset to the saw before it; the other saws get
			// independent random offsets. Subtracting 0.33 and adding 0.4 to 0.6 puts the linked
			// saw 0.07 to 0.27 ahead. For example, 0.5 becomes between 0.57 and 0.77.
			switch (random.Int(3)) {
			case 0:
				saw1MotionOffset = random.Float(1f);
				saw2MotionOffset = random.Float(1f);
				saw3MotionOffset = random.Float(1f);
				saw4MotionOffset = (saw3MotionOffset - 0.33f) + random.Range(0.4f, 0.6f);
				break;
			case 1:
				saw1MotionOffset = random.Float(1f);
				saw2MotionOffset = random.Float(1f);
				saw3MotionOffset = (saw2MotionOffset - 0.33f) + random.Range(0.4f, 0.6f);
				saw4MotionOffset = random.Float(1f);
				break;
			case 2:
				saw1MotionOffset = random.Float(1f);
				saw2MotionOffset = (saw1MotionOffset - 0.33f) + random.Range(0.4f, 0.6f);
				saw3MotionOffset = random.Float(1f);
				saw4MotionOffset = random.Float(1f);
				break;
			}
			
			
			Path path1 = contraptionSet.paths.GetObject();
			path1.Setup(PathTypes.Line, 3f, 1f);
			path1.SetupMotion(MotionTypes.Loop, 0f, 0f, 0f);
			path1.showDots = false;
			
			Path path2 = contraptionSet.paths.GetObject();
			// Four identical rotating child lines are spread at motion offsets 0, 0.33, 0.66 and
			// 0.99 of the outer line. Each holds one saw.
			path2.Setup(PathTypes.Line, 4f, 4f);
			path2.SetupMotion(MotionTypes.PingPong, 0f, random.PlusMin(), 0.25f);
			path2.SetupRotation(MotionTypes.Loop, 0f, 0f, 0.25f);
			path1.AddGizmo(path2);
			
			Contraptions.AddSaw(contraptionSet, path2, saw1MotionOffset);

			Path path3 = contraptionSet.paths.GetObject();
			path3.Setup(PathTypes.Line, 4f, 4f);
			path3.SetupMotion(MotionTypes.PingPong, 0.33f, random.PlusMin(), 0.25f);
			path3.SetupRotation(MotionTypes.Loop, 0f, 0f, 0.25f);
			path1.AddGizmo(path3);
			
			Contraptions.AddSaw(contraptionSet, path3, saw2MotionOffset);

			Path path4 = contraptionSet.paths.GetObject();
			path4.Setup(PathTypes.Line, 4f, 4f);
			path4.SetupMotion(MotionTypes.PingPong, 0.66f, 1f, 0.25f);
			path4.SetupRotation(MotionTypes.Loop, 0f, 0f, 0.25f);
			path1.AddGizmo(path4);
			
			Contraptions.AddSaw(contraptionSet, path4, saw3MotionOffset);

			Path path5 = contraptionSet.paths.GetObject();
			path5.Setup(PathTypes.Line, 4f, 4f);
			path5.SetupMotion(MotionTypes.PingPong, 0.99f, 1f, 0.25f);
			path5.SetupRotation(MotionTypes.Loop, 0f, 0f, 0.25f);
			path1.AddGizmo(path5);
			
			Contraptions.AddSaw(contraptionSet, path5, saw4MotionOffset);

			difficulty = 2;
			range = path1.range;
			return path1;
		}
	}
	
	public class Contraption13 : Contraption
	{
		public Contraption13() {}
		
		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			// Difficulty 0 to 5 maps to 0 to 1 for the ping-pong speed; for example, difficulty
			// 2.5 gives 0.5. The result is passed to NMMath.Lerp between 0.25 and 0.35.
			float difficultyPercentage = 
				UnityEngine.Mathf.Clamp01((currentDifficulty + 0f) / 5f);
			float pingPongSpeed = NMMath.Lerp(0.25f, 0.35f, difficultyPercentage);
			
			Path path1 = contraptionSet.paths.GetObject();
			path1.Setup(PathTypes.Line, (Defines.CELLS_WIDE * 0.5f), 1f);
			path1.SetupMotion(MotionTypes.PingPong, random.Float(1f), random.PlusMin(), pingPongSpeed);
			path1.SetupRotation(MotionTypes.Loop, 0f, 0f, random.Range(-0.025f, 0.025f));
			
			float startPoint1 = random.Float();
			
			float motionOffset = random.Float();
			float motionDirection = random.PlusMin();
			
			// Both blades share the same position and differ by half a turn in rotation; only the
			// second shows its base.
			Contraptions.AddBlade(contraptionSet, path1, startPoint1, MotionTypes.Loop,
			                      motionDirection, 0.5f, motionOffset, false);
			Contraptions.AddBlade(contraptionSet, path1, startPoint1, MotionTypes.Loop,
			                      motionDirection, 0.5f, motionOffset + 0.5f, true);
		
			difficulty = 0;
			range = path1.range;
			return path1;
		}
	}
	
	public class Contraption14 : Contraption
	{
		public Contraption14() {}
		
		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path parentPath = contraptionSet.paths.GetObject();
			parentPath.Setup(PathTypes.Line, 4f, 1f);
			parentPath.SetupMotion(MotionTypes.Loop, 0f, 0f, 0f);
			parentPath.showDots = false;
			
			Path path1 = contraptionSet.paths.GetObject();
			// Two short child lines sit at 0.25 and 0.75 of the parent. Each moves back and forth
			// at 0.75 and carries one block at a random offset.
			path1.Setup(PathTypes.Line, 1.25f, 0f);
			path1.SetupMotion(MotionTypes.PingPong, 0.25f, random.PlusMin(), 0.75f);
			path1.SetupRotation(MotionTypes.Loop, 0f, 0f, 0f);
			path1.showDots = true;
			parentPath.AddGizmo(path1);
			
			Contraptions.AddBlock(contraptionSet, path1, random.Float());
			
			Path path2 = contraptionSet.paths.GetObject();
			path2.Setup(PathTypes.Line, 1.25f, 0f);
			path2.SetupMotion(MotionTypes.PingPong, 0.75f, random.PlusMin(), 0.75f);
			path2.SetupRotation(MotionTypes.Loop, 0f, 0f, 0f);
			path2.showDots = true;
			parentPath.AddGizmo(path2);
			
			Contraptions.AddBlock(contraptionSet, path2, random.Float());
			
			difficulty = 1;
			range = parentPath.range;
			return parentPath;
		}
	}
	
		public class Contraption15 : Contraption
		{
			public Contraption15() {}
		
		/// <summary>
		/// Builds one line as a child of parentGizmo and places a block in each slot whose flag is
		/// set. The five slots are 0.2 apart, starting from a random offset shared by the line.
		/// </summary>
		void CreateBlockLine(ContraptionSet contraptionSet,
		                     NMSeededRandom random, Path parentGizmo,
		                     float motionDir, float motionOffset,
		                     bool block1, bool block2, bool block3, bool block4, bool block5)
		{
			Path path1 = contraptionSet.paths.GetObject();
			path1.Setup(PathTypes.Line, (Defines.CELLS_WIDE * 0.5f) + 2f, 0f);
			path1.SetupMotion(MotionTypes.Loop, motionOffset, motionDir, 0.35f);
			path1.SetupRotation(MotionTypes.Loop, 0f, 0f, 0f);
			
			path1.showDots = true;
			parentGizmo.AddGizmo(path1);
			
			float blockOffset = random.Float(1f);
			if (block1) {
				Contraptions.AddBlock(contraptionSet, path1, blockOffset);
			}
			if (block2) {
				Contraptions.AddBlock(contraptionSet, path1, blockOffset + 0.2f);
			}
			if (block3) {
				Contraptions.AddBlock(contraptionSet, path1, blockOffset + 0.4f);
			}
			if (block4) {
				Contraptions.AddBlock(contraptionSet, path1, blockOffset + 0.6f);
			}
			if (block5) {
				Contraptions.AddBlock(contraptionSet, path1, blockOffset + 0.8f);
			}
		}

		public override Path InitContraption(
			ContraptionSet contraptionSet, NMSeededRandom random, float currentDifficulty)
		{
			Path parentPath = contraptionSet.paths.GetObject();
			parentPath.Setup(PathTypes.Line, 4f, 4f);
			parentPath.SetupMotion(MotionTypes.Loop, 0f, 0f, 0f);
			parentPath.SetupRotation(MotionTypes.Loop, 0f, 0f, 0.25f);
			
			parentPath.showDots = false;
			
			float start = 0.125f;

			// Four lines sit a quarter apart on the rotating parent, starting at 0.125. They move
			// in alternating directions, and each has a different pattern of filled slots.
			CreateBlockLine(contraptionSet, random, parentPath,
			                1f, start,
			                true, false, true, false, true);
			CreateBlockLine(contraptionSet, random, parentPath,
			                -1f, start + 0.25f,
			                false, true, false, true, false);
			CreateBlockLine(contraptionSet, random, parentPath,
			                1f, start + 0.50f,
			                false, true, true, false, true);
			CreateBlockLine(contraptionSet, random, parentPath,
			                -1f, start + 0.75f,
			                false, true, false, true, false);
			
			difficulty = 3;
			range = parentPath.range;
			// Setting this false stops GetRandomContraption from returning this builder twice in a
			// row. The flag is set the first time InitContraption runs, which the Contraptions
			// constructor's measuring pass does.
			repeatAllowed = false;
			return parentPath;			
		}
	}
