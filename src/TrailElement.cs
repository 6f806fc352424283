/*
 * One point of a trail, holding its centre and width, top and bottom edge points that start at the
 * centre, and an obtuse flag that starts true.
 */
using UnityEngine;

// ------------------------------------------------------------------------------------------------

public class TrailElement {
	public Vector2 pos;
	public Vector2 top;
	public Vector2 bottom;
	public float width;
	public bool obtuse;
	// --------------------------------------------------------------------------------------------
	public TrailElement(Vector2 pos, float width) {
		this.pos = pos;
		top = pos;
		bottom = pos;
		this.width = width;
		obtuse = true;
	}
}
