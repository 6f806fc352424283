/*
 * Defines a spinning hazard drawn as a body sprite with eyes and horns, plus a shadow sprite that
 * is not a child of the block. The shadow lives in the base class's shadow layer while on stage,
 * so Update copies the body's rotation to it and SyncShadow moves it. Blinking swaps the body and
 * horn shaders between solid-colored and basic and forwards the call to the eyes. Collision is a
 * square test in the body's rotated local space.
 */
using UnityEngine;

public class Block : Gizmo
{
	private FSprite _shadow;
	private FSprite _block;
	private Eyes _eyes;
	private FSprite _horns;
	private float _size;

	public Block () : base (GizmoTypes.Block)
	{
		// The shadow uses the same texture but is only attached in HandleAddedToStage, so it draws
		// in a separate layer and its position must be set by SyncShadow.
		_shadow = new FSprite("Block");
		_shadow.color = Color.black;
		_shadow.alpha = 0.2f;
		
		_block = new FSprite("Block");
		AddChild(_block);

		_eyes = new Eyes("Block_Eyes_Fixed", "Block_Eyes", "Block_Eyes_Pupils",
		                "Block_Eyes_Shines", "Block_Eyes_Lids",
		                4.5f, 2.3f);
		_eyes.y = -5.0f;
		AddChild(_eyes);

		_horns = new FSprite("Block_Horns");
		_horns.y = 15.0f;
		AddChild(_horns);

		// Half-width of the square hit area, taken from the texture. For example, a 50-unit-wide
		// texture gives 20, so the hit square is 40 wide, smaller than the art.
		_size = _block.textureRect.width * 0.4f;

		range = 1.0f;

		rotationSpeed = 1.0f;
		rotationDirection = 1.0f;


	}

	public override void HandleAddedToStage()
	{
		// The shadow is attached only when a shadow layer exists; otherwise the block has no
		// visible shadow.
		if (_shadowLayer != null) _shadowLayer.AddChild(_shadow);
		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage()
	{
		_shadow.RemoveFromContainer();
		base.HandleRemovedFromStage();
	}	

	public override void LookAt(float lookX, float lookY)
	{
		_eyes.LookAt(lookX, lookY);
	}
	
	public override void Reset()
	{
		_block.shader = FShader.Basic;
		_horns.shader = FShader.Basic;
		_eyes.Reset();
		base.Reset();
		// These are set after base.Reset, so a block always comes back spinning at speed 1 in
		// direction 1, whatever the base class assigns.
		rotationSpeed = 1.0f;
		rotationDirection = 1.0f;

	}
	
	public override void BlinkOn()
	{
		_block.shader = FShader.SolidColored;
		_horns.shader = FShader.SolidColored;
		_eyes.BlinkOn();
	}
	
	public override void BlinkOff()
	{
		_block.shader = FShader.Basic;
		_horns.shader = FShader.Basic;
		_eyes.BlinkOff();
	}

	public override void Update(float time,
	                            float pulse_normal, float pulse_phased,
	                            float offsetX, float offsetY)
	{
		base.UpdateRotation(pulse_normal, pulse_phased);
		// The current rotation is turned into degrees, so 0.25 gives 90. The shadow copies it so
		// both sprites stay aligned.
		_block.rotation = 360.0f * rotationCurrent;
		_shadow.rotation = _block.rotation;
		
		base.Update(time, pulse_normal, pulse_phased, offsetX, offsetY);
	}
	
	public override void SyncShadow()
	{
		// The shadow is offset by the same amount on both axes, plus in x and minus in y, from the
		// gizmo's own position.
		_shadow.x = x + Defines.SHADOW_OFFSET;
		_shadow.y = y - Defines.SHADOW_OFFSET;
	}
	
	public override bool CollidesWith(Vector2 pos)
	{
		// Converting to the body's local space applies its rotation, so the square test follows
		// the rotated block.
		Vector2 p = _block.GlobalToLocal(pos);
		if (Mathf.Abs(p.x) < _size && Mathf.Abs(p.y) < _size) {
			// A hit has a visible side effect: every positive test also starts a blink.
			Blink();
			return true;
		}
		return false;
	}
}
