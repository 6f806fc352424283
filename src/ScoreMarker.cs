/*
 * A horizontal marker at a score height: a label with coloured lines running outward from both
 * sides, each with a black drop shadow. Reset picks the small or big label by marker type and
 * sizes the lines around it. Update scrolls the marker. Once the touch rises more than 10 above
 * it, Update fires a star blast, marks it passed and starts a decaying waggle. Before passing, the
 * hue advances; after passing, colour eases toward a pale grey.
 */
using UnityEngine;

// ------------------------------------------------------------------------------------------------

public class ScoreMarker : FContainer {
	private FSprite _lineLeft;
	private FSprite _lineLeftShadow;
	private FSprite _lineRight;
	private FSprite _lineRightShadow;
	private FLabelShadow _labelSmall;
	private FLabelShadow _labelBig;
	/// <summary>
	/// Hue passed to ColorFromHSL; it advances while not passed and eases to 1 afterward.
	/// </summary>
	private float _progress;
	private float _gameY;
	private float _saturation;
	private float _luminance;
	/// <summary>
	/// Colour targets that saturation and luminance ease toward once passed.
	/// </summary>
	private float _saturationDest;
	private float _luminanceDest;
	private bool _waggling;
	private float _waggleProgress;
	/// <summary>
	/// Vertical displacement added to y, from the touch gap or the waggle.
	/// </summary>
	private float _waggleOffset;
	private float _waggleRadius;
	private bool _passed;
	private ParticleSystems _particleSystem;
	private FContainer _particleContainer;
	private ScoreMarkerType _type;

	// --------------------------------------------------------------------------------------------

	public ScoreMarker(float scale, ParticleSystems particleSystem, FContainer particleContainer) {
		_particleSystem = particleSystem;
		_particleContainer = particleContainer;

		// Add line left.
		_lineLeftShadow = new FSprite("Blank");
		_lineLeftShadow.color = Color.black;
		_lineLeftShadow.alpha = 0.5f;
		_lineLeftShadow.width = Futile.screen.width * (1f / scale);
		// Anchor 1 makes the left line grow leftward from its x; the right line's anchor 0 makes
		// it grow rightward.
		_lineLeftShadow.anchorX = 1f;
		AddChild(_lineLeftShadow);
		
		// Add line right.
		_lineRightShadow = new FSprite("Blank");
		_lineRightShadow.color = Color.black;
		_lineRightShadow.alpha = 0.5f;
		_lineRightShadow.width = Futile.screen.width * (1f / scale);
		_lineRightShadow.anchorX = 0f;
		AddChild(_lineRightShadow);
		
		// Add line left.
		_lineLeft = new FSprite("Blank");
		_lineLeft.width = Futile.screen.width * (1f / scale);
		_lineLeft.anchorX = 1f;
		AddChild(_lineLeft);
		
		// Add line right.
		_lineRight = new FSprite("Blank");
		_lineRight.width = Futile.screen.width * (1f / scale);
		_lineRight.anchorX = 0f;
		AddChild(_lineRight);
		
		// Add label small.
		_labelSmall = new FLabelShadow("Font", "TEMP");
		_labelSmall.color = Defines.TEXT_HIGHSCORE_COLOR;
		_labelSmall.anchorX = 0.5f;
		_labelSmall.anchorY = 0.5f;
		_labelSmall.shadowOffsetX = 2f;
		_labelSmall.shadowOffsetY = -2f;
		AddChild(_labelSmall);
		
		// Add label big.
		_labelBig = new FLabelShadow("Font_Big", "TEMP");
		_labelBig.color = Defines.TEXT_HIGHSCORE_COLOR;
		_labelBig.anchorX = 0.5f;
		_labelBig.anchorY = 0.5f;
		_labelBig.shadowOffsetX = 2f;
		_labelBig.shadowOffsetY = -2f;
		AddChild(_labelBig);
	}
	
	// --------------------------------------------------------------------------------------------
	
	public void Reset(string name, float gameY, float lineHeight, ScoreMarkerType type) {
		_gameY = gameY;		
		_labelSmall.text = name;
		_labelBig.text = name;
		_progress = 0f;
		_passed = false;
		_type = type;
		
		FLabelShadow visibleLabel = _labelBig;
		_labelBig.alpha = 1f;
		_labelSmall.alpha = 0f;
		// Score and Record markers show the small label; every other type shows the big one.
		if (_type == ScoreMarkerType.Score || _type == ScoreMarkerType.Record) {
			visibleLabel = _labelSmall;
			_labelBig.alpha = 0f;
			_labelSmall.alpha = 1f;
		}

		// Configure lines.
		_lineLeft.height = lineHeight;
		// Lines start GUI_SPACING beyond the label edges, e.g. a label 100 wide with spacing 10
		// puts them at -60 and 60.
		_lineLeft.x = -visibleLabel.textRect.width * 0.5f - Defines.GUI_SPACING;
		_lineLeftShadow.height = _lineLeft.height;
		// Shadows sit 2 pixels right and 2 pixels down from their lines.
		_lineLeftShadow.x = _lineLeft.x + 2f;
		_lineLeftShadow.y = _lineLeft.y - 2f;
		
		_lineRight.height = lineHeight;
		_lineRightShadow.height = _lineRight.height;
		_lineRight.x = visibleLabel.textRect.width * 0.5f + Defines.GUI_SPACING;
		_lineRightShadow.x = _lineRight.x + 2f;
		_lineRightShadow.y = _lineRight.y - 2f;
		
		// Set color.
		_saturation = 0.7f;
		_luminance = 0.75f;
		_saturationDest = 0f;
		_luminanceDest = 0.8f;
		
		// Ready to shake.
		_waggling = false;
		_waggleProgress = 0f;
		_waggleOffset = 0f;
		_waggleRadius = 10f;
	}
	
	// --------------------------------------------------------------------------------------------
	
	public void Update(float time, float offsetY, float touchedY) {
		// Set position.
		y = _gameY - offsetY + _waggleOffset;
		
		// Check if crossed touch position.
		if (!_passed) {
			// Once the touch is at or above the marker, the gap is stored and added to y on the
			// next update; a gap over 10 counts as a pass.
			if (touchedY >= y) {
				_waggleOffset = touchedY - y;
				if (_waggleOffset > 10f) {
					ParticleEmitter e = _particleSystem.AddParticleEmitter("Particle", _particleContainer);
					// The blast runs along the marker's game height and spans the screen width.
					Effects.InitEmitter_Line_Star_Blast(e, new Vector2(0f, _gameY), Futile.screen.width);
					_passed = true;
					_waggling = true;
				}
			}
		}
		
		// Move back and forth.
		if (_waggling) {
			// Phase advances 25 per unit time while the amplitude shrinks 15 per unit time from
			// 10, so the waggle lasts about 0.67.
			_waggleProgress += (time * 25f);
			_waggleOffset = Mathf.Cos(_waggleProgress) * _waggleRadius;
			_waggleRadius -= time * 15;
			if (_waggleRadius <= 0f) {
				_waggleOffset = 0f;
				_waggling = false;
			}
		}
		
		// Update color and progress.
		if (_passed) {
			// Each value eases toward its target with a rate of 5 * time.
			_saturation =  NMMath.Merge(_saturation, _saturationDest, 5f * time);
			_luminance =  NMMath.Merge(_luminance, _luminanceDest, 5f * time);
			_progress = NMMath.Merge(_progress, 1f, 5f * time);
		} else {
			_progress += MmmFingersMain.time * 2.5f;
		}
		// One colour is applied to both lines and both labels; the line shadows stay black.
		_lineLeft.color = RXColor.ColorFromHSL(_progress, _saturation, _luminance);
		_lineRight.color = _lineLeft.color;
		_labelSmall.color = _lineLeft.color;
		_labelBig.color = _lineLeft.color;
	}
	
	// ============================================================================================
	// ACCESSORS
	// --------------------------------------------------------------------------------------------
	
	public bool passed { get { return _passed; } }
	public float height { get { return _labelSmall.textRect.height; } }
	public float gameY { get { return _gameY; } }
	public ScoreMarkerType type { get { return _type; } }
}
