/*
 * Moves a set of child gizmos along a point, a straight line or a circle, and draws a row of faint
 * dots tracing that path. Setup fixes the shape and size, SetupMotion fixes how children travel,
 * and AddGizmo attaches children and widens the culling range. Each Update first turns the pulse
 * values into a dot offset. It then places the path from its game coordinates minus the scroll
 * offset, unless it has a parent. Each child goes to a 0–1 fraction along the path, and the dots
 * are laid out last. In Follow mode the touch position stored by LookAt steers motionOffset
 * instead of the pulse. A path with no children is flagged obsolete once time is positive.
 */
using UnityEngine;
using System.Collections.Generic;

// ------------------------------------------------------------------------------------------------

public class Path : Gizmo {
	/// <summary>
	/// Selects which branch of Update positions the children and dots.
	/// </summary>
	public PathTypes pathType;
	/// <summary>
	/// Position in game space; Update subtracts the scroll offset from these only when the path has
	/// no parent.
	/// </summary>
	public float gameX;
	public float gameY;
	public MotionTypes motionType;
	public float motionDirection;
	public float motionSpeed;
	/// <summary>
	/// Half the line length or the circle radius, in pixels; Setup sets it to size times
	/// CELL_WIDTH, so size 2 gives 2 * CELL_WIDTH.
	/// </summary>
	public float radius;
	public float pathRange; // Keep this variable separate from Gizmo's "range", which is used for culling.
	
	/// <summary>
	/// Children carried by this path; each has its parent set to this path while it is in the list.
	/// </summary>
	private List<Gizmo> _gizmos;
	private List<FSprite> _dots;
	/// <summary>
	/// Target gap between neighbouring dots; the dot count is path length divided by this, capped
	/// at the pool size.
	/// </summary>
	private float _dotsSpacing = Defines.CELL_WIDTH;
	/// <summary>
	/// Line endpoints relative to the path origin, recomputed in every Update for line paths and
	/// read by FollowLine and UpdateDotsForLine.
	/// </summary>
	private Vector2 _startPos = new Vector2();
	private Vector2 _endPos = new Vector2();
	/// <summary>
	/// Last position passed to LookAt; only Follow motion reads it.
	/// </summary>
	private float _touchX = 0f;
	private float _touchY = 0f;
	
	public bool showDots = true;
	
	// --------------------------------------------------------------------------------------------
	
	public Path() : base(GizmoTypes.Path) {
		_gizmos = new List<Gizmo>();
		_dots = new List<FSprite>();
		
		// Add optional path dots.
		int numDots = Settings.instance.qualityLevel == QualityLevel.High ? 15 : 7;
		for (int i = 0; i < numDots; i++) {
			FSprite s = new FSprite("Dot");
			s.color = Color.black;
			s.alpha = 0.2f;
			_dots.Add(s);
			AddChild(s);
		}
	}
	
	// --------------------------------------------------------------------------------------------
	
	public override void LookAt(float lookX, float lookY) {
		_touchX = lookX;
		_touchY = lookY;
	}
	
	// --------------------------------------------------------------------------------------------
	
	public override void Reset() {
		foreach (Gizmo g in _gizmos) {
			// Children are detached before the list is cleared so none keeps this path as its
			// parent.
			g.parent = null;
		}
		_gizmos.Clear();
		motionType = MotionTypes.Loop;
		motionDirection = 0f;
		motionSpeed = 0f;
		showDots = true;
		base.Reset();
	}
	
	// --------------------------------------------------------------------------------------------
	
	public void Setup(PathTypes pathType, float size, float range) {
		this.pathType = pathType;
		this.radius = size * Defines.CELL_WIDTH;
		this.pathRange = range;
		// Culling range starts equal to the path range; AddGizmo may only grow it.
		this.range = range;
	}
	
	// --------------------------------------------------------------------------------------------
	
	public void SetupMotion(MotionTypes motionType, float motionOffset, float direction, float speed) {
		this.motionType = motionType;
		this.motionOffset = motionOffset;
		this.motionDirection = direction;
		this.motionSpeed = speed;
	}
	
	// --------------------------------------------------------------------------------------------
	
	public void AddGizmo(Gizmo gizmo) {
		_gizmos.Add(gizmo);
		gizmo.parent = this;
		// Range grows to cover the path plus the child's own reach, e.g. pathRange 3 and a child
		// of range 1 give 4; removing a child never shrinks it.
		if (pathRange + gizmo.range > range) {
			range = pathRange + gizmo.range; // Optimization for rendering.
		}
	}
	
	// --------------------------------------------------------------------------------------------
	
	public void RemoveGizmo(Gizmo gizmo) {
		_gizmos.Remove(gizmo);
		gizmo.parent = null;
	}
	
	// --------------------------------------------------------------------------------------------
	
	private Vector2 CalcPosOnLine(float x1, float y1, float x2, float y2, float offset) {
		// Linear interpolation: offset 0 gives the start, 1 the end, e.g. (-10,0) to (10,0) at
		// 0.25 gives (-5,0).
		Vector2 o = new Vector2(x1, y1);
		o.x += (x2 - x1) * offset;
		o.y += (y2 - y1) * offset;
		return o;
	}
	
	// --------------------------------------------------------------------------------------------
	
	private void UpdateDotsForPoint(float offset) {
		float numDots = _dots.Count;
		for (int i = 0; i < numDots; i++) {
			FSprite s = _dots[i];
			// A point path stacks every dot on the path origin.
			s.isVisible = showDots;
			s.x = 0f;
			s.y = 0f;
		}
	}
	
	// --------------------------------------------------------------------------------------------
	
	private void UpdateDotsForLine(float offset) {
		float len = NMMath.calcDistance(_startPos.x, _startPos.y, _endPos.x, _endPos.y);
		
		// Calc dot positions.
		int numDots = (int) (len / _dotsSpacing);
		int count = _dots.Count;
		numDots = System.Math.Min(count, numDots);
		for (int d = 0; d < count; d++) {
			FSprite s = _dots[d];
			s.isVisible = (showDots && d < numDots);
			// Dots spread evenly over [0,1) and shift by offset, wrapping so they cycle along the
			// line; 4 dots at offset 0.3 sit at 0.3, 0.55, 0.8 and 0.05.
			float dotOffset = ((float) d) / numDots + offset;
			dotOffset = RXMath.Mod(dotOffset, 1f);
			Vector2 dotPos = CalcPosOnLine(_startPos.x, _startPos.y, _endPos.x, _endPos.y, dotOffset);
			s.x = dotPos.x;
			s.y = dotPos.y;
		}
	}
	
	// --------------------------------------------------------------------------------------------
	
	private void UpdateDotsForCircle(float offset) {
		float len = 2f * Mathf.PI * radius;
		// Kept as a float so dots are placed at i/numDots of a turn; a count of 3.4 shows dots
		// 0–3, and the last gap is shorter.
		float numDots = len / _dotsSpacing;
		float count = _dots.Count;
		numDots = Mathf.Min(count, numDots);
		for (int i = 0; i < count; i++) {
			FSprite s = _dots[i];
			s.isVisible = (showDots && i < numDots);
			float dotOffset = i / numDots * Mathf.PI * 2f + offset * Mathf.PI * 2f;
			s.x = Mathf.Cos(dotOffset) * radius;
			s.y = Mathf.Sin(dotOffset) * radius;
		}
	}
	
	// --------------------------------------------------------------------------------------------
	
	private float calcGizmoOffset(Gizmo g, float pulse_normal, float pulse_phased) {
		// Returns one child's fraction along the path, adding the path's motionOffset and the
		// child's own motionOffset so children spread apart.
		float t = 0f;
		switch (motionType) {
		case MotionTypes.Loop:
			// E.g. pulse 2.3, speed 1, direction 1, offsets 0 and 0.25 give 2.55, wrapped to 0.55.
			t = pulse_normal * motionSpeed * motionDirection + motionOffset + g.motionOffset;
			t = RXMath.Mod(t, 1f);
			break;
		case MotionTypes.PingPong:
			t = RXMath.PingPong(pulse_normal * motionSpeed * motionDirection + motionOffset + g.motionOffset, 1f);
			t = NMMath.EaseInOutSine(t);
			// Taking the modulus by 1.01 rather than 1 leaves a value of exactly 1 at the end of
			// the path instead of wrapping it to 0.
			t = RXMath.Mod(t, 1.01f);
			break;
		case MotionTypes.Phased:
			t = pulse_phased * motionSpeed * motionDirection + motionOffset + g.motionOffset;
			t = RXMath.Mod(t, 1f);
			break;
		case MotionTypes.Beat:
			t = pulse_normal * motionSpeed * motionDirection + motionOffset + g.motionOffset;
			t = RXMath.Mod(t, 1f);
			// The first half of each cycle sweeps the whole path through C_curve and the second
			// half rests at 0; t 0.25 uses C_curve(0.5), t 0.7 gives 0.
			if (t < 0.5f) {
				t = NMMath.C_curve(t * 2f);
			} else {
				t = 0f;
			}
			t = RXMath.Mod(t, 1f);
			break;
		case MotionTypes.Follow:
			// No pulse here; FollowLine or FollowCircle advance motionOffset each frame.
			t = motionOffset + g.motionOffset;
			t = RXMath.Mod(t, 1f);
			break;
		}
		return t;
	}

	// --------------------------------------------------------------------------------------------
	
	private void FollowLine() {
		// Get distance to touched position (5% + from current position on both sides).
		float op = motionOffset + 0.05f;
		op = RXMath.Mod(op, 1f);
		Vector2 sp = CalcPosOnLine(_startPos.x, _startPos.y, _endPos.x, _endPos.y, op);
		float om = motionOffset - 0.05f;
		om = RXMath.Mod(om, 1f);
		Vector2 sm = CalcPosOnLine(_startPos.x, _startPos.y, _endPos.x, _endPos.y, om);
		float dp = NMMath.calcSquaredDistance(x + sp.x, y + sp.y, _touchX, _touchY);
		float dm = NMMath.calcSquaredDistance(x + sm.x, y + sm.y, _touchX, _touchY);
		// Direction accelerates toward the nearer side, clamped to [-1,1]; equal distances leave
		// it unchanged.
		if (dp < dm) {
			motionDirection += MmmFingersMain.time * motionSpeed * 10f;
			motionDirection = motionDirection > 1f ? 1f : motionDirection;
		} else if (dp > dm) {
			motionDirection -= MmmFingersMain.time * motionSpeed * 10f;
			motionDirection = motionDirection < -1f ? -1f : motionDirection;
		}
		// Wrapping makes motion past the end of the line restart at its start.
		motionOffset += MmmFingersMain.time * motionSpeed * motionDirection;
		motionOffset = RXMath.Mod(motionOffset, 1f);
	}
	
	// --------------------------------------------------------------------------------------------
	
	private void FollowCircle() {
		// Get distance to touched position (5% + from current position on both sides).
		float op = motionOffset + 0.05f;
		op = RXMath.Mod(op, 1f);
		// Same steering as FollowLine, with the two fractions turned into angles on the circle.
		float arp = op * Mathf.PI * 2f;
		Vector2 sp = new Vector2(Mathf.Cos(arp) * radius, Mathf.Sin(arp) * radius);
		float om = motionOffset - 0.05f;
		om = RXMath.Mod(om, 1f);
		float arm = om * Mathf.PI * 2f;
		Vector2 sm = new Vector2(Mathf.Cos(arm) * radius, Mathf.Sin(arm) * radius);
		float dp = NMMath.calcSquaredDistance(x + sp.x, y + sp.y, _touchX, _touchY);
		float dm = NMMath.calcSquaredDistance(x + sm.x, y + sm.y, _touchX, _touchY);
		
		if (dp < dm) {
			motionDirection += MmmFingersMain.time * motionSpeed * 10f;
			motionDirection = motionDirection > 1f ? 1f : motionDirection;
		} else if (dp > dm) {
			motionDirection -= MmmFingersMain.time * motionSpeed * 10f;
			motionDirection = motionDirection < -1f ? -1f : motionDirection;
		}
		motionOffset += MmmFingersMain.time * motionSpeed * motionDirection;
		motionOffset = RXMath.Mod(motionOffset, 1f);
	}
	
	// --------------------------------------------------------------------------------------------
	
	public override void Update(float time, float pulse_normal, float pulse_phased, float offsetX, float offsetY) {
		// Offset for the dots only, without child offsets; Beat and Follow leave it 0 here, and
		// Follow replaces it later.
		float po = 0f;
		switch (motionType) {
		case MotionTypes.Loop:
			po = pulse_normal * motionSpeed * motionDirection + motionOffset;
			break;
		case MotionTypes.PingPong:
			po = RXMath.PingPong(pulse_normal * motionSpeed * motionDirection + motionOffset, 1f);
			po = NMMath.EaseInOutSine(po);
			break;
		case MotionTypes.Phased:
			po = pulse_phased * motionSpeed * motionDirection + motionOffset;
			break;
		}
		
		// A parented path is placed by its parent's Update, so its own game coordinates apply only
		// at top level.
		if (parent == null) {
			x = this.gameX - offsetX;
			y = this.gameY - offsetY;
		}
		
		switch (pathType) {
		case PathTypes.Point:
			UpdateDotsForPoint(po);
			foreach (Gizmo g in _gizmos) {
				g.x = x;
				g.y = y;
				g.SyncShadow();
			}
			break;
		case PathTypes.Line:
			// Rotate start and end points.
			UpdateRotation(pulse_normal, pulse_phased);
			if (rotationCurrent == 0f) {
				_startPos.x = -radius;
				_startPos.y = 0f;
				_endPos.x = radius;
				_endPos.y = 0f;
			} else {
				float ra = NMMath.DegreesToRadians(rotationCurrent * 360f);
				_startPos.x = -Mathf.Cos(ra) * radius;
				_startPos.y = -Mathf.Sin(ra) * radius;
				_endPos.x = Mathf.Cos(ra) * radius;
				_endPos.y = Mathf.Sin(ra) * radius;
			}
			// Follow the touch position along this path?
			if (motionType == MotionTypes.Follow) {
				FollowLine();
				po = motionOffset;
			}
			foreach (Gizmo g in _gizmos) {
				float go = calcGizmoOffset(g, pulse_normal, pulse_phased);
				Vector2 p = CalcPosOnLine(_startPos.x, _startPos.y, _endPos.x, _endPos.y, go);
				// Child position is the path origin plus the local point; the shadow is synced
				// after every move.
				g.x = x + p.x;
				g.y = y + p.y;
				g.SyncShadow();
			}
			UpdateDotsForLine(po);
			break;
		case PathTypes.Circle:
			// Follow the touch position along this path?
			if (motionType == MotionTypes.Follow) {
				FollowCircle();
				po = motionOffset;
			}
			foreach (Gizmo g in _gizmos) {
				float go = calcGizmoOffset(g, pulse_normal, pulse_phased);
				// Fraction to angle, e.g. 0.25 places the child at (x, y + radius).
				float r = go * Mathf.PI * 2;
				g.x = x + Mathf.Cos(r) * radius;
				g.y = y + Mathf.Sin(r) * radius;
				g.SyncShadow();
			}
			UpdateDotsForCircle(po);
			break;
		}
		
		// A path left with no children is flagged obsolete, but not on a call where time is 0.
		if (time > 0f && _gizmos.Count <= 0) {
			obsolete = true;
		}
	}
	
	// ============================================================================================
	// ACCESSORS
	// --------------------------------------------------------------------------------------------

	public List<Gizmo> gizmos { get { return _gizmos; } }
}
