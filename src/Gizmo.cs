/*
 * Base class for each obstacle piece that Game scrolls and tests against the touch point. It holds
 * the piece's type, its rotation settings, its blink state and an obsolete flag that Game checks
 * to recycle it. Subclasses override the empty hooks for look-at, shadow, blinking and collision.
 * UpdateRotation turns the shared pulse clocks into a rotation fraction between 0 and 1.
 */
using UnityEngine;

public class Gizmo : FContainer
{
	
	public GizmoTypes type;

	public float motionOffset;
	
	public MotionTypes rotationType;
	public float rotationDirection;
	public float rotationSpeed;
	public float rotationOffset;
	
	public float rotationCurrent;
	
	public bool obsolete;
	public float range;
	
	public Path parent;
	
	protected bool _blinking;
	protected float _blinkTime;
	
	protected FContainer _shadowLayer;
	
	public Gizmo(GizmoTypes gizmoType)
	{
		type = gizmoType;
	}
	
	public virtual void Reset()
	{
		obsolete = false;
		
		// Parks the gizmo off screen at x = -1000 until it is placed again.
		x = -1000;
		
		rotationType = MotionTypes.Loop;
		rotationOffset = 0;
		rotationDirection = 0;
		rotationSpeed = 0;
		rotationCurrent = 0;
		
		// Detaches the gizmo from the path that owns it, so a pooled gizmo keeps no link to its
		// old path.
		if (parent != null)
		{
			parent.RemoveGizmo(this);
		}
	}
	
	public virtual void SetupRotation(MotionTypes rotationType, float rotationDirection, float rotationSpeed, float rotationOffset)
	{
		this.rotationType = rotationType;
		this.rotationDirection = rotationDirection;
		this.rotationSpeed = rotationSpeed;
		this.rotationOffset = rotationOffset;
	}
	
	public virtual void BlinkOn() {}
	public virtual void BlinkOff() {}
	
	public virtual void Blink()
	{
		_blinking = true;
		_blinkTime = 0.5f;
	}
	
	public virtual void UpdateRotation(float pulse_normal, float pulse_phased)
	{
		float rotationValue = 0;
			switch (rotationType)
			{
			case MotionTypes.Loop:
				rotationValue = pulse_normal * rotationSpeed * rotationDirection + rotationOffset;
				break;
			case MotionTypes.PingPong:
				rotationValue = RXMath.PingPong(pulse_normal * rotationSpeed * rotationDirection + rotationOffset, 1);
				break;
			case MotionTypes.Phased:
				rotationValue = pulse_phased * rotationSpeed * rotationDirection + rotationOffset;
				break;
			// Beat turns during the first half of each cycle and rests at 0 for the second half.
			// For example, a value of 1.3 wraps to 0.3 and gives C_curve(0.6).
			case MotionTypes.Beat:
				rotationValue = pulse_normal * rotationSpeed * rotationDirection + rotationOffset;
				rotationValue = RXMath.Mod(rotationValue, 1);
				if (rotationValue < 0.5f) 
				{
					rotationValue = NMMath.C_curve(rotationValue * 2); 
				}
				else
				{
					rotationValue = 0;
				}
				break;
			}
		// Wraps the result into a fraction of a turn between 0 and 1.
		rotationCurrent = RXMath.Mod(rotationValue, 1);
	}

	
	public virtual void LookAt(float lookX, float lookY)
	{
		
	}
	
	public virtual void SyncShadow()
	{
		
	}
	
	public virtual void Update(float time, float pulse_normal, float pulse_phased, float offsetX, float offsetY)
	{
		if (_blinking == true)
		{
			_blinkTime -= time;
			
			if (_blinkTime > 0)
			{
				// Flickers for 0.5 s, showing the blink while sin(_blinkTime × 70) is above 0.25,
				// and always ends switched off.
				if (Mathf.Sin(_blinkTime * 70) > 0.25f)
				{
					BlinkOn();
				}
				else 
				{
					BlinkOff();
				}
			}
			else
			{
				_blinking = false;
				BlinkOff();
			}
		}
		
		// Remove obsolete 
		if (y < -Futile.screen.height)
		{
			obsolete = true;
		}
	}
	
	public virtual bool CollidesWith(Vector2 pos)
	{
		return false;
	}
	
	public FContainer shadowLayer
	{
		set { _shadowLayer = value;}
	}
	
}
