/*
 * A spinning blade hazard with eyes, plus a shadow sprite kept on a separate shadow layer rather
 * than as a child. Update rotates the blade and shadow before the base update, and SyncShadow
 * places the shadow at a fixed offset. CollidesWith runs a circle test in the blade's local space
 * and blinks on a hit. BlinkOn and BlinkOff swap the blade shader.
 */
using UnityEngine;

// ------------------------------------------------------------------------------------------------

public class Saw : Gizmo {
	/// <summary>
	/// Not a child of this container; it joins _shadowLayer when the saw reaches the stage.
	/// </summary>
	private FSprite _shadow;
	private FSprite _blade;
	private Eyes _eyes;
	private float _radius;
	
	// --------------------------------------------------------------------------------------------
	
	public Saw() : base(GizmoTypes.Saw) {
		_shadow = new FSprite("Saw");
		_shadow.color = Color.black;
		_shadow.alpha = 0.2f;
		
		_blade = new FSprite("Saw");
		AddChild(_blade);
		_eyes = new Eyes("Saw_Eyes_Fixed", "Saw_Eyes", "Saw_Eyes_Pupils", "Saw_Eyes_Shines", "Saw_Eyes_Lids", 4f, 2.7f);
		AddChild(_eyes);
		
		// Hit radius is 90% of half the blade texture's width.
		_radius = _blade.textureRect.width * 0.45f;
		range = 1f;
		rotationSpeed = 1f;
		rotationDirection = 1f;
	}

	// --------------------------------------------------------------------------------------------

	public override void HandleAddedToStage() {
		// The shadow is added only when a shadow layer is set.
		if (_shadowLayer != null) _shadowLayer.AddChild(_shadow);
		base.HandleAddedToStage();
	}
	
	// --------------------------------------------------------------------------------------------
	
	public override void HandleRemovedFromStage() {
		// Removing the shadow here stops it from staying visible after the saw leaves the stage.
		_shadow.RemoveFromContainer();
		base.HandleRemovedFromStage();
	}
	
	// --------------------------------------------------------------------------------------------
	
	public override void LookAt(float lookX, float lookY) {
		_eyes.LookAt(lookX, lookY);
	}
	
	// --------------------------------------------------------------------------------------------
	
	public override void Reset() {
		_blade.shader = FShader.Basic;
		_eyes.Reset();
		base.Reset();
		// Set after base.Reset so these values are the ones that remain.
		rotationSpeed = 1f;
		rotationDirection = 1f;
	}
	
	// --------------------------------------------------------------------------------------------
	
	public override void BlinkOn() {
		_blade.shader = FShader.SolidColored;
		_eyes.BlinkOn();
	}
	
	// --------------------------------------------------------------------------------------------
	
	public override void BlinkOff() {
		_blade.shader = FShader.Basic;
		_eyes.BlinkOff();
	}
	
	// --------------------------------------------------------------------------------------------
	
	public override void Update(float time, float pulse_normal, float pulse_phased, float offsetX, float offsetY) {
		base.UpdateRotation(pulse_normal, pulse_phased);
		// rotationCurrent is a fraction of a turn; the shadow copies the blade's angle.
		_blade.rotation = 360f * rotationCurrent;
		_shadow.rotation = _blade.rotation;
		base.Update(time, pulse_normal, pulse_phased, offsetX, offsetY);
	}
	
	// --------------------------------------------------------------------------------------------
	
	public override void SyncShadow() {
		_shadow.x = x + Defines.SHADOW_OFFSET;
		_shadow.y = y - Defines.SHADOW_OFFSET;
	}
	
	// --------------------------------------------------------------------------------------------
	
	public override bool CollidesWith(Vector2 pos) {
		// Transform global position into the blade's local space.
		Vector2 t = _blade.GlobalToLocal(pos);
		// Local coordinates account for the blade's position and rotation; comparing squared
		// distances avoids a square root.
		float dist = NMMath.calcSquaredDistance(0f, 0f, t.x, t.y);
		if (dist < (_radius * _radius)) {
			Blink();
			return true;
		}
		return false;
	}
}
