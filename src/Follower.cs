/*
 * A gizmo that turns its body, eyes and a separate shadow sprite to face the last look point, and
 * reports a hit when a position falls inside a square around its body. The shadow is placed in
 * _shadowLayer while on stage, and SyncShadow keeps it offset from the gizmo. A hit calls Blink.
 */
using UnityEngine;

public class Follower : Gizmo
{
	private FSprite _shadow;
	private FSprite _body;
	private Eyes _eyes;
	private float _size;
	private float _lookX;
	private float _lookY;

	public Follower() : base(GizmoTypes.Follower)
	{
		_shadow = new FSprite("Follower");
		_shadow.color = Color.black;
		_shadow.alpha = 0.2f;

		_body = new FSprite("Follower");
		AddChild(_body);

		_eyes = new Eyes("Follower_Eyes_Fixed", "Follower_Eyes", "Follower_Eyes_Pupils", "Follower_Eyes_Shines", "Follower_Eyes_Lids", 8, 4);
		_eyes.y = 12;
		AddChild(_eyes);

		// _size is the half-width of the square hit box, so the box is 0.8 of the texture width
		// across.
		_size = _body.textureRect.width * 0.4f;
		range = 1;
	}

	public override void HandleAddedToStage()
	{
		// The shadow is only attached when a shadow layer exists.
		if(_shadowLayer != null)
		{
			_shadowLayer.AddChild(_shadow);
		}
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		_shadow.RemoveFromContainer();
		base.HandleRemovedFromStage();
	}

	/// <summary>
	/// Makes the thing look at a certain point
	/// </summary>
	/// <param name="lookX">x position </param>
	/// <param name="lookY">y position </param> 
	public override void LookAt(float lookX, float lookY)
	{
		_lookX = lookX;
		_lookY = lookY;
		_eyes.LookAt(lookX, lookY);
	}

	public override void Reset()
	{
		_body.shader = FShader.Basic;
		_eyes.Reset();

        base.Reset();

		// These values are set after base.Reset, so they take precedence over whatever it sets.
		rotationSpeed = 1;
		rotationDirection = 1;
	}

	public override void BlinkOn()
	{
		_body.shader = FShader.SolidColored;
		_eyes.BlinkOn();
	}

	public override void BlinkOff()
	{
		_body.shader = FShader.Basic;
		_eyes.BlinkOff();
	}

	/// <summary>
	/// updates the view, turning the body towards the look target
	/// </summary>
	public override void Update(float time, float pulse_normal, float pulse_phased, float offsetX, float offsetY)
	{
		Vector2 point = GlobalToLocal(new Vector2(_lookX, _lookY));
		// The facing angle is the target's angle minus 90.
		rotationCurrent = RXUtils.GetAngle(point) - 90;

		_body.rotation = rotationCurrent;
		_shadow.rotation = _body.rotation;
		_eyes.rotation = _body.rotation;

		float angle = NMMath.DegreesToRadians(rotationCurrent);

		// The eyes sit 16 units out along the facing; at rotation 0, sin gives 0 and cos gives 1,
		// so they sit at (0, 16).
		_eyes.x = Mathf.Sin(angle) * 16;
		_eyes.y = Mathf.Cos(angle) * 16;

		base.Update(time, pulse_normal, pulse_phased, offsetX, offsetY);
	}

	public override void SyncShadow()
	{
		_shadow.x = x + Defines.SHADOW_OFFSET;
		_shadow.y = y - Defines.SHADOW_OFFSET;
	}

	/// <summary>
	/// detects whether it collides with a certain position
	/// </summary>
	public override bool CollidesWith(Vector2 pos)
	{
		// The test uses the body's local space, so the square hit box turns with the body.
		Vector2 local = _body.GlobalToLocal(pos);

		if (Mathf.Abs(local.x) < _size && Mathf.Abs(local.y) < _size)
		{
			Blink();
			return true;
		}

		return false;
	}
}
