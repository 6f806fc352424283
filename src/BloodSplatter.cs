/*
 * Draws a splatter sprite at fixed game coordinates, shifted each frame by the camera offset. It
 * grows from startSize to endSize while _progress rises by twice the elapsed time, so growth ends
 * after 0.5 time units. After that it fades, and it is flagged obsolete once it falls a full
 * screen height below zero.
 */
using UnityEngine;

public class BloodSplatter : FSprite 
{
	public float gameX;
	public float gameY;

	public float startSize;
	public float endSize;

	private float _progress;

	public bool obsolete;

	private int _type;
	
	public BloodSplatter(string elementName) : base(elementName)
	{
	}

	public void Reset()
	{
		alpha = 0.7f;
		_progress = 0;
		startSize = 2.0f;
		endSize = 2.2f;
		obsolete = false;
	}

	public void Finish() {
		_progress = 1f;
		scale = endSize;
	}

	public void Update(float time, float offsetX, float offsetY) 
	{		
		x = gameX - offsetX;
		y = gameY - offsetY;

		if (_progress < 1) {
			// Clamping keeps progress at exactly 1, so the interpolation never overshoots endSize.
			// For example, progress 0.9 plus time 0.1 gives 1.1, which is clamped to 1.
			_progress += time * 2;
			_progress = Mathf.Clamp01(_progress);
			scale = NMMath.Lerp(startSize, endSize, _progress);
		} else {
			alpha -= 0.01f * time;
		}

		if (y < -Futile.screen.height) {
			obsolete = true;
		}
	}

	public int type 
	{
		get {return _type;}
		// Changing the type swaps the sprite element to the one named "Splatter" followed by the
		// number.
		set {_type = value; SetElementByName("Splatter" + type);}
	}
}
