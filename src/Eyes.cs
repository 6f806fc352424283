/*
 * Draws a pair of animated eyes inside an inner container that is squashed vertically for periodic
 * blinks, with pupils that drift toward a look target. On low quality only a fixed eye sprite is
 * attached, and pupils, shines and lids are left off the container. LookAt sets a pupil target and
 * a short hold timer. Update, registered only while on stage, advances the blink, expires the look
 * and eases the pupils. Reset re-reads the quality setting and switches modes, while BlinkOn and
 * BlinkOff only swap shaders.
 */
using UnityEngine;

public class Eyes : FContainer
{
	private FContainer _eyeContainer;
	private FSprite _eyes;
	private FSprite _pupils;
	private FSprite _shines;
	private FSprite _lids;

	private string _elementNameEyesFixed;
	private string _elementNameEyes;
	private bool _eyesFixed;
	private Vector2 _pupilsPosDest;
	private float _lookTimer;

	private float _viewRadiusX;
	private float _viewRadiusY;

	private float _nextBlinkTime;

	private float _blinkProgress;
	private bool _blinking;

	public Eyes(string elementNameEyesFixed, string elementNameEyes, string elementNamePupils, string elementNameShines, string elementNameLids, float viewRadiusX, float viewRadiusY)
	{
		_elementNameEyesFixed = elementNameEyesFixed;
		_elementNameEyes = elementNameEyes;

		AddChild(_eyeContainer = new FContainer());

		// Quality is read once here, and later changes apply only through Reset. Pupils, shines
		// and lids are always created so Reset can attach them later.
		_eyesFixed = Settings.instance.qualityLevel == QualityLevel.Low;
		_eyes = new FSprite(_eyesFixed ? elementNameEyesFixed : elementNameEyes);
		_eyeContainer.AddChild(_eyes);

		_pupils = new FSprite(elementNamePupils);
		_shines = new FSprite(elementNameShines);
		_lids = new FSprite(elementNameLids);

		if (!_eyesFixed)
		{
			_eyeContainer.AddChild(_pupils);
			_eyeContainer.AddChild(_shines);
			_eyeContainer.AddChild(_lids);
		}

		_pupilsPosDest = _pupils.GetPosition();
		_viewRadiusX = viewRadiusX;
		_viewRadiusY = viewRadiusY;
	}

	public override void HandleAddedToStage()
	{
		ListenForUpdate(Update);
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		RemoveListenForUpdate();
		base.HandleRemovedFromStage();
	}

	public void LookAt(float lookX, float lookY)
	{
		// The look point is converted to local space. A local y outside -200..100 recentres the
		// pupils and clears the timer. Otherwise the pupils move onto an ellipse with radii
		// _viewRadiusX and _viewRadiusY, in the direction given by the negated angle.
		Vector2 point = GlobalToLocal(new Vector2(lookX, lookY));

		if (point.y < -200 || point.y > 100)
		{
			_pupilsPosDest = Vector2.zero;
			_lookTimer = 0;
		}
		else
		{
			float angle = RXUtils.GetAngle(point);

			angle = -NMMath.DegreesToRadians(angle);

			_pupilsPosDest.x = Mathf.Cos(angle) * _viewRadiusX;
			_pupilsPosDest.y = Mathf.Sin(angle) * _viewRadiusY;
			// This target is held until Update counts _lookTimer down from 0.2 by
			// MmmFingersMain.time, or until LookAt is called again.
			_lookTimer = 0.2f;
		}
	}

	public void Reset()
	{
		// Each switch runs only from the opposite state, so repeated calls never add the children
		// twice.
		if (_eyesFixed && Settings.instance.qualityLevel == QualityLevel.High)
		{
			_eyes.SetElementByName(_elementNameEyes);
			_eyeContainer.AddChild(_pupils);
			_eyeContainer.AddChild(_shines);
			_eyeContainer.AddChild(_lids);
			_eyesFixed = false;
		}

		if (!_eyesFixed && Settings.instance.qualityLevel == QualityLevel.Low)
		{
			_eyes.SetElementByName(_elementNameEyesFixed);
			_pupils.RemoveFromContainer();
			_shines.RemoveFromContainer();
			_lids.RemoveFromContainer();
			_eyesFixed = true;
		}

		BlinkOff();
	}

	public void BlinkOn()
	{
		_eyes.shader = FShader.SolidColored;
		_pupils.shader = FShader.SolidColored;
		_shines.shader = FShader.SolidColored;
		_lids.shader = FShader.SolidColored;
	}

	public void BlinkOff()
	{
		_eyes.shader = FShader.Basic;
		_pupils.shader = FShader.Basic;
		_shines.shader = FShader.Basic;
		_lids.shader = FShader.Basic;
	}

	public void Update()
	{
		if (_blinking)
		{
			// Progress advances at 6× frame time, so a blink lasts about 1/6 of a time unit. When
			// it finishes, scale snaps back to 1 and the next blink is scheduled 1.5 to 4 later.
			_blinkProgress += MmmFingersMain.time * 6;
			_eyeContainer.scaleY = 1 - NMMath.C_curve(NMMath.EaseOutSine(_blinkProgress));

			if (_blinkProgress >= 1)
			{
				_eyeContainer.scaleY = 1;
				_blinking = false;
				_nextBlinkTime = NMRandom.Range(1.5f, 4);
			}
		}
		else
		{
			// _nextBlinkTime starts at 0, so the first Update begins a blink right away.
			_nextBlinkTime -= MmmFingersMain.time;
			if (_nextBlinkTime <= 0)
			{
				_blinkProgress = 0;
				_blinking = true;
			}
		}

		if (_lookTimer > 0)
		{
			_lookTimer -= MmmFingersMain.time;
			if (_lookTimer <= 0)
			{
				_pupilsPosDest = Vector2.zero;
			}
		}

		if (_pupils.x != _pupilsPosDest.x || _pupils.y != _pupilsPosDest.y)
		{
			// The merge amount scales with frame time; at a frame time of 1/60 it is 25/60, about
			// 0.42.
			_pupils.x = NMMath.Merge(_pupils.x, _pupilsPosDest.x, 1500.0f / 60.0f * MmmFingersMain.time);
			_pupils.y = NMMath.Merge(_pupils.y, _pupilsPosDest.y, 1500.0f / 60.0f * MmmFingersMain.time);
		}
	}
}
