/// <summary>
/// Holds a border's thickness, color, gradient flag and optional top and bottom quads. Clone and
/// the copy constructor build a new border through Copy, which assigns all five fields from the
/// model.
/// </summary>
public class FDrawingBorder {
    public UnityEngine.Color color;
    public float thickness;
    public bool gradient;
    public FDrawingQuad topQuad;
    public FDrawingQuad bottomQuad;
    public FDrawingBorder(float thickness, UnityEngine.Color color, bool gradient) {
        this.thickness = thickness;
        this.gradient = gradient;
        this.color = color;
        // A new border starts with no quads attached.
        topQuad = bottomQuad = null;
    }
    public FDrawingBorder(FDrawingBorder model) {
        Copy(model);
    }
    public FDrawingBorder Clone() {
        return new FDrawingBorder(this);
    }
    public void Copy(FDrawingBorder model) {
        thickness = model.thickness;
        gradient = model.gradient;
        color = model.color;
        topQuad = model.topQuad;
        bottomQuad = model.bottomQuad;
    }
}
