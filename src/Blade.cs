/*
 * A spinning blade gizmo with an optional base that carries eyes, and shadows drawn on a separate
 * layer. The constructor builds the blade, base, eyes and two shadow sprites. The shadows join
 * _shadowLayer only when the gizmo is added to the stage, and they leave it on removal. Each
 * Update turns the blade and its shadow by rotationCurrent, and SyncShadow keeps the shadows at a
 * fixed offset. CollidesWith treats the blade's texture rectangle and a circle around the pivot as
 * solid, and a hit makes the gizmo blink.
 */
using System;
using UnityEngine;

public class Blade : Gizmo {

    private FSprite _shadow;
    private FSprite _baseShadow;
    private FSprite _blade;
    private FSprite _base;
    private Eyes _eyes;

	/// <summary>
	/// Hit radius around the pivot: a quarter of the base texture width, so a 64-wide base gives
	/// 16.
	/// </summary>
	private float _radius;

	public Blade () : base(GizmoTypes.Blade) {
		this._shadow = new FSprite("Blade");
		this._shadow.anchorX = 0f;
		this._shadow.color = Color.black;
		this._shadow.alpha = 0.2f;

        this._baseShadow = new FSprite("Base");
        this._baseShadow.scale = 0.75f;
        this._baseShadow.color = Color.black;
        this._baseShadow.alpha = 0.2f;
		this._baseShadow.isVisible = false;

        this._blade = new FSprite("Blade");
        // anchorX 0 makes the blade rotate around its left end, which sits on the gizmo origin
        // where the base is drawn.
        this._blade.anchorX = 0f;
        this.AddChild(this._blade);

        this._base = new FSprite("Base");
        this._base.scale = 0.75f;
		this._base.isVisible = false;
        this.AddChild(this._base);

		// Base, base shadow and eyes start hidden and are shown together through baseVisible.
		this._eyes = new Eyes("Blade_Eye_Fixed", "Blade_Eye", "Blade_Eye_Pupil", "Blade_Eye_Shine", "Blade_Eye_Lid", 8f, 4f);
		this._eyes.scale = 0.75f;
		this._eyes.isVisible = false;
		this.AddChild(this._eyes);

		this._radius = _base.textureRect.width * 0.25f;
        this.range = 2f;
    }

    public override void HandleAddedToStage() {
        if (this._shadowLayer != null) {
            this._shadowLayer.AddChild(this._shadow);
            this._shadowLayer.AddChild(this._baseShadow);
        }
        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage() {
        this._shadow.RemoveFromContainer();
        this._baseShadow.RemoveFromContainer();
        base.HandleRemovedFromStage();
    }

    public override void LookAt(float lookX, float lookY) {
		if (this.baseVisible) {
			this._eyes.LookAt(lookX, lookY);
		}
	}

    public override void Reset() {
        this._base.shader = FShader.Basic;
        this._blade.shader = FShader.Basic;
		this._eyes.Reset();
		this.baseVisible = false;

        base.Reset();
    }

    public override void BlinkOn() {
        this._base.shader = FShader.SolidColored;
        this._blade.shader = FShader.SolidColored;
        this._eyes.BlinkOn();
	}
	
    public override void BlinkOff() {
        this._base.shader = FShader.Basic;
        this._blade.shader = FShader.Basic;
        this._eyes.BlinkOff();
	}

    public override void Update(float time, float pulse_normal, float pulse_phased, float offsetX, float offsetY) {
        base.UpdateRotation(pulse_normal, pulse_phased);

        // rotationCurrent is used as a fraction of a full turn: 0.25 gives 90 degrees.
        this._blade.rotation = 360f * this.rotationCurrent;

        this._shadow.rotation = this._blade.rotation;
        base.Update(time, pulse_normal, pulse_phased, offsetX, offsetY);
    }

    public override void SyncShadow() {
        this._shadow.x = this.x + Defines.SHADOW_OFFSET;
        this._shadow.y = this.y - Defines.SHADOW_OFFSET;

        this._baseShadow.x = this.x + Defines.SHADOW_OFFSET;
        this._baseShadow.y = this.y - Defines.SHADOW_OFFSET;
    }

	/// <summary>
	/// Toggles base, base shadow and eyes as one unit; LookAt moves the eyes only while this is
	/// true.
	/// </summary>
	public bool baseVisible {
		get { return this._base.isVisible; }
		set {
			this._base.isVisible = value;
			this._baseShadow.isVisible = value;
            this._eyes.isVisible = value;
        }
	}

	public override bool CollidesWith(Vector2 pos) {
		// The point is tested in the blade's local space, so the rectangle and circle tests both
		// follow its current rotation.
		Vector2 localPoint = this._blade.GlobalToLocal(pos);
		
		if (this._blade.textureRect.Contains(localPoint)) {
			Blink();
			return true;
		}
	
		// The circle test runs even while the base is hidden.
		float dist = NMMath.calcSquaredDistance(0f, 0f, localPoint.x, localPoint.y);
		if(dist < this._radius * this._radius) {
			Blink();
			return true;
		}
		return false;
	}
}
