/*
 * Runs one scrolling round of the game: the playfield moves upward at a rising speed while
 * obstacle contraptions, blood splatters and score marker lines are spawned ahead of the view and
 * recycled once they scroll past. StartGame resets the round and registers Update for every frame,
 * and StopGame returns every live object to its pool and unregisters it, so the two calls must be
 * paired. Each frame, Update advances the scroll offset, score and speed, then updates markers,
 * splatters and gizmos. Touch samples come in through touchPosition, which keeps the previous
 * sample so fast swipes can be checked along their whole path.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game : FContainer
{

	private int _cellsWide;
	private int _cellsHigh;
	
	private float _offsetY;

	private float _pulse_normal;
	private float _pulse_phased;
	private float _speedModifier;

	private float _slowdown;
	
	private float _score; 
	
	private float _speed;
	private float _speedStart;
	private float _speedEnd;
	private float _speedBoost;
	private float _speedTurbo;
	
	private float _gizmosCreateUpToCell;

	private int _contraptionSpacing;
				
	private float _difficultyMin;
	private float _difficultyMax;
		
	private int _levelNr;
	private int _nextLevelAtCell;

	private int _maxActiveSplatters;
	
	private List<Gizmo> _activeGizmos = new List<Gizmo>();
	
	/// <summary>
	/// Gizmo pools are shared with Contraptions through _contraptionSet, and each finished gizmo
	/// has to go back into the pool for its own type.
	/// </summary>
	private ObjectPool<Path> _paths = new ObjectPool<Path>(delegate() {return new Path();}, 10);
	private ObjectPool<Saw> _saws = new ObjectPool<Saw>(delegate() {return new Saw();}, 25);
	private ObjectPool<Blade> _blades = new ObjectPool<Blade>(delegate() {return new Blade();}, 25);
	private ObjectPool<Block> _blocks = new ObjectPool<Block>(delegate() {return new Block();}, 25);
	
	private ObjectPool<BloodSplatter> _splatters = new ObjectPool<BloodSplatter>(delegate() {return new BloodSplatter("Splatter1");}, 20);
	private List<BloodSplatter> _activeSplatters = new List<BloodSplatter>();

	private ObjectPool<TestMarker> _testMarkers = new ObjectPool<TestMarker>(delegate() {return new TestMarker();}, 0);

	private ObjectPool<ScoreMarker> _scoreMarkers;
	private int _remoteMarkersCreatedUpToFriendIdx;
	private int _remoteMarkersCreatedUpToGlobalIdx;
	private int _remoteMarkersHighestCreatedScore;
	private int _remoteMarkersHighestCreatedGlobalScore;
	private ObjectPool<RemoteScoreMarker> _remoteScoreMarkers;
	
	private Contraptions _contraptions; 
	private ContraptionSet _contraptionSet;

	private FContainer _splatterLayer;
	private FContainer _remoteScoreMarkerLayer;
	private FContainer _pathLayer;
	private FContainer _shadowLayer;
	private FContainer _gizmoLayer;	
	private FContainer _scoreMarkerLayer;

	private ParticleSystems _particleSystem;
	
	private DemoHand _demoHand;


	public bool touched = false;
	private Vector2 _oldTouchPosition;
	private Vector2 _touchPosition;
	
	private Vector2 _scaledTouchPosition;
	private Vector2 _scaledOldTouchPosition;
	private float _touchDistance;
	
	private Trail _trail;
	
	public bool gameOver = false;
	public bool gameOverByHit = false;
	public bool paused = false;
			
	private float _shakeAmount = 5.0f;
	private float _shakeTime = 0.0f;
	private float _originX;
	private float _originY;
	
	public float borderSize;

	
	public Game()
	{
		_cellsWide = Defines.CELLS_WIDE;
		
		if (_cellsWide * Defines.CELL_WIDTH != Futile.screen.width) 
		{
			// Scales the whole game so the cell grid spans the screen width exactly. For example,
			// a grid twice as wide as the screen gives a scale of 0.5.
			scale = 1.0f / ((_cellsWide * Defines.CELL_WIDTH) / Futile.screen.width);
			
			Background.instance.scale = scale;
		}
		
		// Visible height in unscaled game units, turned into whole cells, plus 4 spare rows.
		_cellsHigh = (int)((Futile.screen.height * (1.0f/scale)) / Defines.CELL_HEIGHT) + 4;
		
		// Futile draws children in the order they were added, so these layers stack from splatters
		// at the bottom to score markers on top.
		AddChild(_splatterLayer = new FContainer());
		AddChild(_remoteScoreMarkerLayer = new FContainer());
		AddChild(_pathLayer = new FContainer());
		AddChild(_shadowLayer = new FContainer());
		AddChild(_gizmoLayer = new FContainer());
		AddChild(_scoreMarkerLayer = new FContainer());
		
		// The pool delegate reads _particleSystem when each marker is created, not now; markers
		// made after _particleSystem is set below see it.
		_scoreMarkers = new ObjectPool<ScoreMarker>(delegate() {return new ScoreMarker(scale, _particleSystem, _scoreMarkerLayer);}, 0);
		
		float gameWidth = (_cellsWide * Defines.CELL_WIDTH) * (1.0f / scale);
		float visibleY = Futile.screen.halfHeight * (1.0f / scale);
		
		// gameWidth and visibleY are captured once here, so every remote marker made later uses
		// the screen size from construction time.
		_remoteScoreMarkers = new ObjectPool<RemoteScoreMarker>(delegate() {return new RemoteScoreMarker(gameWidth, visibleY);}, 3);
		
		_particleSystem = new ParticleSystems(256, 8);
		
		_contraptionSet = new ContraptionSet();
		_contraptionSet.paths = _paths;
		_contraptionSet.saws = _saws;
		_contraptionSet.blades = _blades;
		_contraptionSet.blocks = _blocks;
		
		_contraptions = new Contraptions();
	}
	
	public void StartGame()
	{
		gameOver = false;
		gameOverByHit = false;
		paused = false;

		_offsetY = (Futile.screen.halfHeight * (1.0f/scale));
		_score = 0.0f;
		_gizmosCreateUpToCell = 12.0f;
		_contraptionSpacing = 4;
		_difficultyMin = 0f;
		_difficultyMax = 1f;
		_shakeTime = 0;
		_shakeAmount = 5.0f;
		
		// The resting position that screen shake jitters around and then returns to.
		_originX = x;
		_originY = y;
		
		_levelNr = 0;
		_nextLevelAtCell = Defines.CELLS_PER_LEVEL;
		
		_speedStart = 150.0f;
		_speedEnd = 350.0f;
		_speedBoost = 450.0f;
		_speedTurbo = 500.0f;
		
		// Taller screens move the rounds more slowly. cellInfluencer is 0 at 14 cells high or
		// fewer and 1 at 18 or more. For example, 16 cells gives 0.5 and a modifier of 0.81.
		// _speedStart is left unscaled.
		float cellInfluencer = Mathf.Clamp01((_cellsHigh - 14.0f) / 4.0f);
		_speedModifier = NMMath.Lerp(0.77f, 0.85f, cellInfluencer);
		
		_speedEnd *= _speedModifier;
		_speedBoost *= _speedModifier;
		_speedTurbo *= _speedModifier;		
		
		_speed = _speedStart;
		
		_slowdown = 1.0f;

		Background.instance.Reset();
		Background.instance.NextBackground(_levelNr, 0, _particleSystem, _scoreMarkerLayer);
		
		_maxActiveSplatters = Settings.instance.qualityLevel == QualityLevel.High ? 20 : 5;
		
		// Fills the first 12 cells with replayed splatters and record markers before the first
		// frame runs.
		AddSplattersFromList(0, _gizmosCreateUpToCell * Defines.CELL_HEIGHT);
		
		AddRecordMarkers(0, _gizmosCreateUpToCell * Defines.CELL_HEIGHT);

		// -2 means the cursor has not been set yet. AddRemoteScoreMarkers then sets it to the last
		// list index, while -1 means the list has been used up.
		_remoteMarkersCreatedUpToFriendIdx = -2;
		_remoteMarkersCreatedUpToGlobalIdx = -2;
		_remoteMarkersHighestCreatedScore = 0;
		_remoteMarkersHighestCreatedGlobalScore = 0;

		// objects holds the markers in use, so each PutObject must take one out of it for this
		// loop to end.
		while (_testMarkers.objects.Count > 0) 
		{
			TestMarker testMarker = _testMarkers.objects[0];
			testMarker.RemoveFromContainer();
			_testMarkers.PutObject(testMarker);
		}
		
		_pulse_normal = 0.0f;
		_pulse_phased = 0.0f;

		// Update runs from here on until StopGame calls RemoveListenForUpdate.
		ListenForUpdate(Update);
	}
	
	public event GameEventHandler GizmoHit;
	
	private bool CloseScoreMarkerActive(uint score)
	{
		// Converts a score to game Y.
		var gameY = score * Defines.CELL_HEIGHT * (1.0f/Defines.SCORE_PER_CELL);
		foreach (var scoreMarker in _scoreMarkers.objects)
		{
			// A marker counts as close if the new one would land within the marker's own height of
			// it. This keeps labels from overlapping.
			if (Mathf.Abs(scoreMarker.gameY - gameY) < scoreMarker.height)
			{
				return true;
			}
		}
		return false;
	}
	
	private void AddScoreMarker(string name, uint score, float fromY, float toY, ScoreMarkerType type)
	{
		float gameY = score * Defines.CELL_HEIGHT * (1.0f/Defines.SCORE_PER_CELL);
		
		// The marker is made only for scores above 20 whose line falls in the [fromY, toY) band
		// now being filled, and only if no active marker already sits near it.
		if (score > 20 && gameY >= fromY && gameY < toY && !CloseScoreMarkerActive(score))
		{
			ScoreMarker scoreMarker = _scoreMarkers.GetObject();
			scoreMarker.Reset(name, gameY, 6, type);
			// Positions the marker before it is added, so it is never drawn at a stale place.
			scoreMarker.Update(0, _offsetY, 0);
			_scoreMarkerLayer.AddChild(scoreMarker);
		}
	}
	
	private void AddRemoteScoreMarker(Score score)
	{
		// There are never more than 5 remote markers on screen at once.
		if (score.score > 20 && _remoteScoreMarkers.objects.Count < 5)
		{
			RemoteScoreMarker scoreMarker = _remoteScoreMarkers.GetObject();
			scoreMarker.Reset(score);
			scoreMarker.Update(0, _offsetY);
			_remoteScoreMarkerLayer.AddChild(scoreMarker);
			ScoresAndAchievementsManager.instance.LoadPlayerData(score.playerId);
		}
	}
	
	private void AddRecordMarkers(float fromY, float toY)
	{
		AddScoreMarker(TextManager.GetInstance().GetText("NEW_RECORD"), Stats.instance.scoreRecord, fromY, toY, ScoreMarkerType.Record);
		AddScoreMarker(TextManager.GetInstance().GetText("DAILY_RECORD"), Stats.instance.scoreDailyRecord, fromY, toY, ScoreMarkerType.Score);
		AddScoreMarker(TextManager.GetInstance().GetText("SESSION_RECORD"), Stats.instance.scoreSessionRecord, fromY, toY, ScoreMarkerType.Score);
		AddScoreMarker(TextManager.GetInstance().GetText("PREVIOUS_SCORE"), Stats.instance.scorePrevious, fromY, toY, ScoreMarkerType.Score);
		AddScoreMarker(TextManager.GetInstance().GetText("AVERAGE_SCORE"), (uint) Stats.instance.scoreAverage, fromY, toY, ScoreMarkerType.Score);
	}

	public void NextLevel()
	{
		_levelNr++;
		
		// The top of the difficulty range grows by one each level. The floor is 0 up to level 4, 1
		// for levels 5 to 9, and 2 from level 10 on.
		_difficultyMax += 1; 
		
		// Later levels raise the minimum difficulty
		if (_levelNr >= 5)
		{
			_difficultyMin = 1;
			
			if (_levelNr >= 10)
			{
				_difficultyMin = 2;
			}
		}
						
		float levelY = _nextLevelAtCell * Defines.CELL_HEIGHT;
		
		Background.instance.NextBackground(_levelNr, _nextLevelAtCell * Defines.CELL_HEIGHT, _particleSystem, _scoreMarkerLayer);
		
		// Create a marker line
		ScoreMarker scoreMarker = _scoreMarkers.GetObject();
		// The label shows the level times 100 with thousands separators. For example, level 12
		// shows "1,200".
		scoreMarker.Reset((_levelNr * 100).ToString("#,##0"), levelY, 18f, ScoreMarkerType.Level);
		scoreMarker.Update(0, _offsetY, _touchPosition.y);
		_scoreMarkerLayer.AddChild(scoreMarker);
		
		// This is to make sure gizmos don't sit right 'on' the point where the level increases
		_gizmosCreateUpToCell = _nextLevelAtCell + 3;

		_nextLevelAtCell = (_levelNr + 1) * Defines.CELLS_PER_LEVEL;
		
		// The gap between contraptions shrinks with level. Level 1 gives 4 - 3/13 = 3.77, which
		// truncates to 3, and level 13 gives 1. Max keeps it at 1 or more whatever Lerp returns
		// past level 13.
		_contraptionSpacing = (int)NMMath.Lerp(4f, 1f, _levelNr / 13f);
		_contraptionSpacing = System.Math.Max(1, _contraptionSpacing);
	}
	
	public void StopGame()
	{
		// Walks backwards, and each gizmo is returned to the pool for its type before Reset
		// detaches it from any parent path.
		for (int a = _activeGizmos.Count - 1; a >= 0; a--)
		{
			Gizmo gizmo = _activeGizmos[a];

			switch (gizmo.type)
			{
			case GizmoTypes.Saw: _saws.PutObject(gizmo as Saw); break;
			case GizmoTypes.Blade: _blades.PutObject(gizmo as Blade); break;
			case GizmoTypes.Block: _blocks.PutObject(gizmo as Block); break;
			case GizmoTypes.Path: _paths.PutObject(gizmo as Path); break;
			}
			
			gizmo.RemoveFromContainer();
			gizmo.Reset();
		}
		_activeGizmos.Clear();
		
		for (int a = 0; a < _activeSplatters.Count; a++)
		{
			BloodSplatter splatter = _activeSplatters[a];
			
			_splatters.PutObject(splatter);
			
			splatter.RemoveFromContainer();
			splatter.Reset();
		}
		_activeSplatters.Clear();
		
		// Clear new personal markers
		int scoreMarkerCount = _scoreMarkers.objects.Count;
		// Walks from the end because PutObject changes the objects list being indexed.
		for (int a = scoreMarkerCount - 1; a >= 0; a--)
		{
			ScoreMarker scoreMarker = _scoreMarkers.objects[a];
			scoreMarker.RemoveFromContainer();
			_scoreMarkers.PutObject(scoreMarker);
		}
		
		// Clear new remote markers
		int scoreRemoteMarkerCount = _remoteScoreMarkers.objects.Count;
		for (int a = scoreRemoteMarkerCount - 1; a >= 0; a--)
		{
			RemoteScoreMarker remoteScoreMarker = _remoteScoreMarkers.objects[a];
			remoteScoreMarker.RemoveFromContainer();
			_remoteScoreMarkers.PutObject(remoteScoreMarker);
		}
		
		if (_trail != null)
		{
			_trail.RemoveFromContainer();
			_trail = null;
		}
		
		if (_demoHand != null)
		{
			_demoHand.RemoveFromContainer();
			_demoHand = null;
		}
		
		// Also unregisters Update, so nothing moves until the next StartGame.
		_particleSystem.Flush();
		
		RemoveListenForUpdate();
	}
	
	private void AddSplatter(float x, float y, float size, float rotation, float alpha, int type, bool isNew = true)
	{
		BloodSplatter splatter = _splatters.GetObject();
		splatter.gameX = x;
		splatter.gameY = y; 
		splatter.scale = size;
		splatter.startSize = size;
		// Splatters grow by 20% from their starting size.
		splatter.endSize = size * 1.2f;
		splatter.rotation = rotation;
		splatter.alpha = alpha;
		splatter.type = type;
		
		int colorIndex = 0;
		switch (Settings.instance.splatterColor)
		{
		case (0): colorIndex = 0; break;
		case (1): colorIndex = 1; break;
		case (2): colorIndex = 2; break;
		case (3): colorIndex = 3; break;
		case (4): colorIndex = 4; break;
		// Colour mode 5 picks a colour from the splatter position, so a replayed splatter gets the
		// same colour each run; a negative sum wraps round to a valid index too.
		case (5): colorIndex = RXMath.Mod((int) x + (int) y, Defines.SPLATTER_COLORS.Length); break;
		}
		
		splatter.color = Defines.SPLATTER_COLORS[colorIndex];
		
		splatter.Update(0, 0, _offsetY); // This is needed since the x/y position will be set wrong before function end
		_splatterLayer.AddChild(splatter);

		_activeSplatters.Add(splatter);
		
		// It's a new hit
		if (isNew)
		{
			Splatters.instance.AddSplatter(splatter.gameX, splatter.gameY, splatter.rotation, splatter.startSize, splatter.alpha, splatter.type);
		}
		else
		{
			splatter.Finish();
		}
	}
	
	private void CreateSplatters()
	{
		float size = NMRandom.Range(1, 1.25f);
		// touchPosition is in screen space, so _offsetY is added to turn it into game Y. A random
		// number of extra splatters is then scattered within 40 units of the hit.
		AddSplatter(touchPosition.x, touchPosition.y + _offsetY, size, NMRandom.Float(360), 0.7f, NMRandom.Int(2) + 3, true);
		
		int extraSplatters = NMRandom.Int(3);
		for (int i = 0; i < extraSplatters; i++)
		{
			size = NMRandom.Range(0.75f, 1.25f);
			AddSplatter(touchPosition.x + NMRandom.Range(-40, 40), touchPosition.y + _offsetY + NMRandom.Range(-40, 40), size, NMRandom.Float(360), 0.7f, NMRandom.Int(2) + 1, true);
		}
		
	}
	
	private bool CheckGizmoCollision(Gizmo g)
	{
		// Moves shorter than 40 units are tested at the current point only.
		if (_touchDistance < 40f)
		{
			return g.CollidesWith(_scaledTouchPosition);
		}
		
		// For example a move of 100 gives 3 steps of 33.3 units. Sampling starts at the current
		// point and steps back along the path towards the previous point.
		int steps = (int)(_touchDistance / 40f) + 1;
		float moveStep = _touchDistance / steps;
		
		Vector2 normalized = _scaledOldTouchPosition - _scaledTouchPosition;
		normalized.Normalize();
		normalized *= moveStep;
		
		Vector2 tempTouchPosition = _scaledTouchPosition;
		for (int i = 0; i < steps; i++)
		{
			if (g.CollidesWith(tempTouchPosition))
			{
				return true;
			}
			tempTouchPosition += normalized;
		}
		
		return false;
	}
	
	
	private void UpdateGizmos(float time)
	{
		// Collision uses touch positions multiplied by the game scale, while LookAt below gets the
		// raw touch position.
		_scaledTouchPosition = _touchPosition * scale;
		_scaledOldTouchPosition = _oldTouchPosition * scale;
		
		_touchDistance = NMMath.calcDistance(_scaledTouchPosition.x, _scaledTouchPosition.y, _scaledOldTouchPosition.x, _scaledOldTouchPosition.y);
		
		// Runs backwards because obsolete gizmos are removed from _activeGizmos inside the loop.
		for (int a = _activeGizmos.Count - 1; a >= 0; a--)
		{
			Gizmo gizmo = _activeGizmos[a];
			
			gizmo.LookAt(_touchPosition.x, _touchPosition.y);
			gizmo.Update(time, _pulse_normal, _pulse_phased, 0, _offsetY);
			
			// Once gameOver is set, no later gizmo is tested, so a single hit ends the round. Game
			// over comes with a splatter, vibration if enabled, a 0.35 s shake, a flash, the trail
			// fading out and the GizmoHit event.
			if (!gameOver && !paused && CheckGizmoCollision(gizmo))
			{
				CreateSplatters();

				if (Settings.instance.vibrationOn == true)
				{
					Handheld.Vibrate();
				}

				_shakeTime = 0.35f;
				_shakeAmount = 5.0f;
				
				gameOver = true;
				gameOverByHit = true;
				
				MmmFingersMain.instance.Flash();
				
				if (_trail != null)
				{
					_trail.StartRemove();
				}
				
				if (GizmoHit != null)
				{
					GizmoHit();
				}
			}
			
			if (gizmo.obsolete)
			{
				switch (gizmo.type)
				{
				case GizmoTypes.Path: _paths.PutObject(gizmo as Path); break;
				case GizmoTypes.Saw: _saws.PutObject(gizmo as Saw); break;
				case GizmoTypes.Blade: _blades.PutObject(gizmo as Blade); break;
				case GizmoTypes.Block: _blocks.PutObject(gizmo as Block); break;
				}
				gizmo.Reset();
				gizmo.RemoveFromContainer();
				_activeGizmos.Remove(gizmo);
			}
		}
	}
	
	private void UpdateScoreMarkers(float time)
	{
		int scoreMarkerCount = _scoreMarkers.objects.Count;
		for (int a = scoreMarkerCount - 1; a >= 0; a--)
		{
			ScoreMarker scoreMarker = _scoreMarkers.objects[a];
			// Records whether the marker had already been passed, so the sound and shake fire only
			// on the frame it becomes passed.
			bool hitStart = scoreMarker.passed;
			
			scoreMarker.Update(time, _offsetY, !gameOver ? _touchPosition.y : 0);
			
			if (!hitStart && scoreMarker.passed)
			{
				switch (scoreMarker.type)
				{
				case ScoreMarkerType.Score: SoundPlayer.instance.PlaySound("Score_Marker_Hit"); break;
				case ScoreMarkerType.Level: 
						// Level marker pitch rises with score, from 1 at a score of 100 to 1.3 at
						// 1100. For example, a score of 600 gives 1.15.
						float pitch = NMMath.Lerp(1f, 1.3f, Mathf.Clamp01((score - 100) / 1000f));
						SoundPlayer.instance.PlaySound("Level_Marker_Hit", pitch, 1f);
						break;
				case ScoreMarkerType.Record: SoundPlayer.instance.PlaySound("Record_Marker_Hit"); break;
				}
				
				_shakeTime = 0.25f;
				_shakeAmount = 2.5f;
				
			}
			
			if (scoreMarker.y < -Futile.screen.halfHeight)
			{
				scoreMarker.RemoveFromContainer();
				_scoreMarkers.PutObject(scoreMarker);
			}
		}
			
		int scoreRemoteMarkerCount = _remoteScoreMarkers.objects.Count;
		for (int a = scoreRemoteMarkerCount - 1; a >= 0; a--)
		{
			RemoteScoreMarker scoreMarker = _remoteScoreMarkers.objects[a];
			scoreMarker.Update(time, _offsetY);
			
			// Remote markers stay until they sit twice their height below the bottom of the
			// screen.
			if (scoreMarker.y + scoreMarker.height * 2 < -Futile.screen.halfHeight)
			{
				scoreMarker.RemoveFromContainer();
				_remoteScoreMarkers.PutObject(scoreMarker);
			}
		}
	}
	
	private void UpdateSplatters(float time)
	{
		for (int i = _activeSplatters.Count - 1; i >= 0; i--) 
		{
			BloodSplatter splatter = _activeSplatters[i];
			splatter.Update(time, 0, _offsetY);
			
			if (splatter.obsolete)
			{
				_splatters.PutObject(splatter);
				
				splatter.RemoveFromContainer();
				splatter.Reset();
				
				_activeSplatters.Remove(splatter);
			}
		}
	}
	
	private void AddPath(Path path)
	{
		// The path is centred range cells beyond the current creation frontier.
		path.gameY = (_gizmosCreateUpToCell + path.range) * Defines.CELL_HEIGHT;
		path.Update(0, _pulse_normal, _pulse_phased, 0, _offsetY);
		
		_activeGizmos.Add(path);
		_pathLayer.AddChild(path);
		
		// Nested paths are added recursively, so they go to the path layer. Every other child goes
		// to the gizmo layer. Each child gets the shadow layer and a first update before its
		// shadow is synced.
		foreach (Gizmo g in path.gizmos)
		{
			g.shadowLayer = _shadowLayer;
			g.Update(0, _pulse_normal, _pulse_phased, 0, _offsetY);
			g.SyncShadow();
			
			switch(g.type)
			{
			case GizmoTypes.Path:
				AddPath(g as Path); 
				break;
			default:
				_activeGizmos.Add(g);
				_gizmoLayer.AddChild(g);
				break;
			}
		}
	}

	// Replay saved blood splatters
	private void AddSplattersFromList(float fromY, float toY)
	{
		for (int i = 0; i < Splatters.instance.splatters.Count; i++)
		{
			Splatter savedSplatter = Splatters.instance.splatters[i];
			
			if (savedSplatter.y >= fromY && savedSplatter.y < toY)
			{
				// Replay stops adding splatters once the quality-based cap is reached. Saved
				// splatters past the cap in this band are skipped.
				if (_activeSplatters.Count < _maxActiveSplatters)
				{
					AddSplatter(savedSplatter.x, savedSplatter.y, savedSplatter.size, savedSplatter.rotation, savedSplatter.alpha, savedSplatter.type, false); // false = don't log/write to file again...
				}
			}
			
		}
	}
	
	private void AddRemoteScoreMarkers(float fromY, float toY)
	{
		// Nothing is added until remote scores have finished loading. Later calls then pick up
		// from the saved cursors.
		if (ScoresAndAchievementsManager.instance.scoreLoadState != ScoreLoadStates.Done)
		{
			return;
		}
		
		int count = ScoresAndAchievementsManager.instance.friendScores.Count;
		if (_remoteMarkersCreatedUpToFriendIdx < -1)
		{
			_remoteMarkersCreatedUpToFriendIdx = count - 1;
		}
		
		// Walks from the saved index toward 0, and only scores above the highest marker made so
		// far are used. A score below the band moves the cursor past it. A score above the band
		// stops the walk, so that score is tried again once the band reaches it.
		for (int i = _remoteMarkersCreatedUpToFriendIdx; i >= 0; i--)
		{
			Score friendScore = ScoresAndAchievementsManager.instance.friendScores[i];
			
			if (friendScore.score > _remoteMarkersHighestCreatedScore)
			{
				float gameY = friendScore.score * Defines.CELL_HEIGHT * (1.0f/Defines.SCORE_PER_CELL);		
			
				if (gameY >= fromY)
				{
					if (gameY < toY)
					{
						_remoteMarkersCreatedUpToFriendIdx = i - 1;
						_remoteMarkersHighestCreatedScore = (int)friendScore.score;
						AddRemoteScoreMarker(friendScore);
					}
					else
					{
						break;
					}
				}
				else
				{
					_remoteMarkersCreatedUpToFriendIdx = i - 1;
				}
			}
		}
		
		count = ScoresAndAchievementsManager.instance.globalScores.Count;
		if (_remoteMarkersCreatedUpToGlobalIdx < -1)
		{
			_remoteMarkersCreatedUpToGlobalIdx = count - 1;
		}
		
		for (int i = _remoteMarkersCreatedUpToGlobalIdx; i >= 0; i--)
		{
			Score globalScore = ScoresAndAchievementsManager.instance.globalScores[i];

			// A global score must also beat the friend scores already shown, plus the spacing set
			// after each global marker.
			if (globalScore.score > _remoteMarkersHighestCreatedScore && globalScore.score > _remoteMarkersHighestCreatedGlobalScore)
			{
				float gameY = globalScore.score * Defines.CELL_HEIGHT * (1.0f/Defines.SCORE_PER_CELL);		
			
				if (gameY >= fromY)
				{
					if (gameY < toY)
					{
						_remoteMarkersCreatedUpToGlobalIdx = i - 1;
						_remoteMarkersHighestCreatedScore = (int)globalScore.score;
						_remoteMarkersHighestCreatedGlobalScore = (int)(globalScore.score + _cellsHigh * 2); // Keeps clustered global scores from blocking all other markers for a whole session
						AddRemoteScoreMarker(globalScore);
					}
					else
					{
						break;
					}
				}
				else
				{
					_remoteMarkersCreatedUpToGlobalIdx = i - 1;
				}
			}
		}
	}
	
	private void CreateNewGizmos()
	{
		float fromCell = _gizmosCreateUpToCell;
		// The number of whole cells scrolled so far.
		int cell = (int)(_offsetY / Defines.CELL_HEIGHT);
		
		// Spawns a contraption whenever the creation frontier is less than 20 cells ahead of the
		// scroll.
		if (cell + 20 > _gizmosCreateUpToCell)
		{
			// _gizmosCreateUpToCell must always be less than _nextLevelAtCell (when a new level starts)
			float spaceLeft = _nextLevelAtCell - _gizmosCreateUpToCell - 2.0f; // The -x here means they will spawn earlier than at the new level boundary
			
			// For example, with the next level at cell 50 and the frontier at 40, spaceLeft is 8.
			// With 1 cell or less left, no contraption is made, but the markers are still filled.
			if (spaceLeft > 1)
			{
				Path path = _contraptions.GetRandomContraption(_contraptionSet, _difficultyMin, _difficultyMax, spaceLeft);
				if (path != null)
				{
					AddPath(path);
					// Moves the frontier past the whole contraption, which is 2 × range wide, plus
					// the level's spacing, and rounds up to a whole cell.
					_gizmosCreateUpToCell += path.range * 2 + _contraptionSpacing;
					_gizmosCreateUpToCell = Mathf.Ceil(_gizmosCreateUpToCell);		
				}
			}
			
			// Fills splatters and markers only for the band the frontier just moved over, so each
			// band is filled once.
			AddSplattersFromList(fromCell * Defines.CELL_HEIGHT, _gizmosCreateUpToCell * Defines.CELL_HEIGHT);
			AddRecordMarkers(fromCell * Defines.CELL_HEIGHT, _gizmosCreateUpToCell * Defines.CELL_HEIGHT);
			AddRemoteScoreMarkers(fromCell * Defines.CELL_HEIGHT, _gizmosCreateUpToCell * Defines.CELL_HEIGHT);
		}
		
		// We don't want new contraptions coming in later than a full level after the screen end
		if (cell + _cellsHigh * 1.1f > _nextLevelAtCell)
		{
			NextLevel();
		}
		
		
	}

	public void Update()
	{
		if (gameOver && !Stats.instance.showReleaseWarning)
		{
			// After game over, time eases down to 30% speed for a slow-motion effect, unless the
			// release warning is being shown.
			_slowdown = NMMath.Merge(_slowdown, 0.3f, 2.5f * MmmFingersMain.time);
		}
		
		float time = MmmFingersMain.time * _slowdown;
		
		_pulse_normal += time * _speedModifier;
		
		// _pulse_phased advances only while the fractional part of _pulse_normal is 0.5 or more.
		// For example, at 2.6 the gap is 0.4 and it moves, while at 2.3 the gap is 0.7 and it
		// holds.
		if (Mathf.Ceil(_pulse_normal) - _pulse_normal <= 0.5f)
		{
			_pulse_phased += time * _speedModifier;
		}
		
		if (!paused)
		{
			_offsetY += time * _speed;
			
			// The score is the highest game Y the finger has reached, in score units, so it never
			// drops.
			float curScore = ((_touchPosition.y + _offsetY) / (Defines.CELL_HEIGHT * (1.0f/Defines.SCORE_PER_CELL)));
			if (curScore > _score)
			{
				_score = curScore;
			}
			
			
			// Speed ramps from start to end over the first 150 points, then holds until 1000. It
			// rises to the boost speed by 2000 and to the turbo speed by 3000. For example, a
			// score of 75 gives t = 0.5, halfway between start and end.
			if (_score < 1000)
			{
				float t = (_score / 150.0f);
				_speed = NMMath.Lerp(_speedStart, _speedEnd, Mathf.Clamp01(t)); 
			}
			else if (_score < 2000)
			{
				float t = (_score - 1000) / 1000.0f;
				_speed = NMMath.Lerp(_speedEnd, _speedBoost, Mathf.Clamp01(t)); 
			}
			else
			{
				float t = (_score - 2000) / 1000.0f;
				_speed = NMMath.Lerp(_speedBoost, _speedTurbo, Mathf.Clamp01(t)); 
			}
			
		}
		
		Background.instance.offsetY = -_offsetY;
		
		// Score markers, splatters and gizmos are updated before new ones are created, so objects
		// spawned this frame get their first update from the code that adds them.
		UpdateScoreMarkers(time);
		UpdateSplatters(time);
		UpdateGizmos(time);
		
		if (!gameOver)
		{
			CreateNewGizmos();
		}
		
		_particleSystem.Update(time, 0, _offsetY);
		
		foreach (TestMarker t in _testMarkers.objects)
		{
			t.Update(_offsetY);
		}
		
				
		if (touched && Settings.instance.qualityLevel == QualityLevel.High)
		{			
			// The trail exists only on high quality. The frame it is made uses the screen-space
			// point, and later points are added in game Y.
			if (_trail == null)
			{
				_trail = new Trail("Trail", 25, new Vector2(_touchPosition.x, _touchPosition.y), 1);
				_trail.trailWidth = 30;
				_trail.fadeOutPoints = 20;
				_trail.color = NMMath.GetColorFromHex(0x5186FF);
				_trail.alpha = 0.2f;
				_trail.pointAddRate = 0.025f;
				_trail.expandSpeed = -30;
				_gizmoLayer.AddChild(_trail);
			}
			else
			{
				_trail.AddPoint(_touchPosition.x, _touchPosition.y + _offsetY);
			}
		}
		
		if (_trail != null)
		{
			_trail.Update(0, _offsetY);
		}

		if (gameOver && gameOverByHit)
		{
			// Bleeds on after a hit, adding an extra splatter on frames when NMRandom.Int(100) is
			// below 6.
			if (NMRandom.Int(100) < 6)
			{
				AddSplatter(_touchPosition.x + NMRandom.Range(-10, 10), _touchPosition.y + _offsetY + NMRandom.Range(-10, 10), NMRandom.Range(1f, 2f), NMRandom.Float(360), 0.7f, NMRandom.Int(2) + 5, true);
			}
		}
		
		if (_shakeTime > 0)
		{
			_shakeTime -= time;
			
			// Jitters the game and the stage background together around their origin until
			// _shakeTime runs out.
			x = _originX + NMRandom.Range(-_shakeAmount, _shakeAmount);
			y = _originY + NMRandom.Range(-_shakeAmount, _shakeAmount);
		}
		else 
		{
			x = _originX;
			y = _originY;
		}
		
		MmmFingersMain.stageBackground.x = x;
		MmmFingersMain.stageBackground.y = y;
	}

	public delegate void GameEventHandler();
	
	public Vector2 touchPosition
	{
		get { return _touchPosition; }
		// Keeps the previous sample so CheckGizmoCollision can test the whole path swept between
		// frames.
		set { _oldTouchPosition = _touchPosition;  _touchPosition = value; }
	}
	
	public int score
	{
		get {return (int) _score;}
	}
	
	public ObjectPool<Path> paths
	{
		get {return _paths;}
	}
	
	public ObjectPool<Saw> saws 
	{
		get { return _saws; }
	}
	
	public ObjectPool<Blade> blades
	{
		get { return _blades; }
	}
	
	public ObjectPool<Block> blocks
	{
		get { return _blocks; }
	}
	
	public int cellsWide
	{
		get { return _cellsWide; }
	}
	
	public int cellsHigh
	{
		get { return _cellsHigh; }
	}
}
