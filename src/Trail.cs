/// <summary>
/// Draws a ribbon trail as a chain of quads through a fixed-size ring of recent points. AddPoint
/// appends a point, or moves the newest one when it is too soon or too close, and marks the middle
/// of the last three points with a turn flag. Update runs the add timer, vertical scroll shift,
/// width growth and the fade-out state. PopulateRenderLayer then builds one quad per segment, with
/// texture coordinates spread along the trail and an alpha ramp on the oldest segments.
/// </summary>
public class Trail : FSprite {
    private int _length;
    private int _fadeOutPoints;
    private TrailElement[] _points;
    /// <summary>
    /// Number of points in use. Index 0 is the oldest point, and new points go at the end.
    /// </summary>
    private int _pointCount;
    /// <summary>
    /// Countdown to when AddPoint may append a new point instead of moving the newest one.
    /// </summary>
    private float _lastPointAddedTime;
    private float _trailWidth;
    private float _pointAddRate;
    private float _expandSpeed;
    private TrailStates _state;
    private float _progress;
    /// <summary>
    /// The two offsets give _shiftY, the vertical change since the last Update. Points are stored
    /// relative to the offset.
    /// </summary>
    private float _oldOffsetY;
    private float _offsetY;
    private float _shiftY;
    private float _baseAlpha;
    /// <summary>
    /// New points closer than this to the newest point replace it instead of being added.
    /// </summary>
    private float _minDistance = 4f;
    public Trail(string elementName, int length, UnityEngine.Vector2 startPos, float baseAlpha = 1f) : base(elementName) {
        _length = length;
        _points = new TrailElement[length];
        _pointAddRate = 0.025f;
        // The trail needs at most _length - 1 quads, one between each pair of neighbouring points.
        Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), _length - 1);
        // The trail's width is the source height of the atlas element.
        _trailWidth = element.sourceSize.y;
        _expandSpeed = 0f;
        Reset(startPos, baseAlpha);
    }
    public void Reset(UnityEngine.Vector2 startPos, float alpha) {
        // Clearing _pointCount empties the trail. The first AddPoint after this always appends,
        // because the timer is only consulted when points exist.
        _lastPointAddedTime = _pointAddRate;
        _pointCount = 0;
        _state = TrailStates.TrailState_Normal;
        _progress = 0f;
        _alpha = alpha;
        _baseAlpha = alpha;
        _isAlphaDirty = true;
        UpdateLocalVertices();
    }
    private void CalcLocalVertices() {
        // Shifts every stored point by the scroll change so the trail stays put on screen while
        // the offset moves.
        for (int i = 0; i < _pointCount; i++) {
            _points[i].pos.y += _shiftY;
        }
        // The first point has no previous point, so its edge direction comes from the first
        // segment, pointing from point 1 toward point 0.
        if (_pointCount > 1) {
            TrailElement first = _points[0];
            TrailElement second = _points[1];
            UnityEngine.Vector2 delta = first.pos - second.pos;
            UnityEngine.Vector2 direction = delta.normalized;
            UnityEngine.Vector2 normal = new UnityEngine.Vector2(-direction.y, direction.x);
            UnityEngine.Vector2 offset = normal * (first.width * 0.5f);
            // Top and bottom sit half the point's width to either side of its position, along the
            // normal of the incoming segment.
            first.top = first.pos - offset;
            first.bottom = first.pos + offset;
        }
        for (int i = 1; i < _pointCount; i++) {
            TrailElement current = _points[i];
            TrailElement previous = _points[i - 1];
            UnityEngine.Vector2 delta = previous.pos - current.pos;
            UnityEngine.Vector2 direction = delta.normalized;
            UnityEngine.Vector2 normal = new UnityEngine.Vector2(-direction.y, direction.x);
            UnityEngine.Vector2 offset = normal * (current.width * 0.5f);
            current.top = current.pos - offset;
            current.bottom = current.pos + offset;
        }
    }
    public void Refresh() {
        _isMeshDirty = true;
    }
    public void Update(float offsetX, float offsetY) {
        // Counts the add timer down; AddPoint appends again once it reaches zero or below.
        _lastPointAddedTime -= MmmFingersMain.time;
        _oldOffsetY = _offsetY;
        _offsetY = offsetY;
        _shiftY = _oldOffsetY - _offsetY;
        Refresh();
        // A nonzero expandSpeed grows or shrinks every point's width by expandSpeed * time,
        // clamped at 0 so a shrinking trail never inverts.
        if (_expandSpeed != 0f) {
            for (int i = 0; i < _pointCount; i++) {
                TrailElement point = _points[i];
                point.width += _expandSpeed * MmmFingersMain.time;
                if (point.width < 0f) {
                    point.width = 0f;
                }
            }
        }
        // Removing fades alpha from _baseAlpha to 0 as progress gains 2 per unit of time, so the
        // fade takes half a unit. At the end the state becomes Obsolete.
        if (_state == TrailStates.TrailState_Removing) {
            _progress += MmmFingersMain.time * 2f;
            alpha = UnityEngine.Mathf.Lerp(_baseAlpha, 0f, _progress);
            if (_progress >= 1f) {
                _progress = 0f;
                _state = TrailStates.TrailState_Obsolete;
            }
        }
    }
    public override void PopulateRenderLayer() {
        // Nothing is written unless the sprite is on stage and has facets reserved in the render
        // layer.
        if (_isOnStage && _firstFacetIndex != -1) {
            _isMeshDirty = false;
            CalcLocalVertices();
            // Each facet is a quad of four vertices, so the write starts at four times the first
            // facet index.
            int vertexIndex = _firstFacetIndex * 4;
            UnityEngine.Color fullColor = new UnityEngine.Color(color.r, color.g, color.b, alpha);
            UnityEngine.Color clearColor = new UnityEngine.Color(color.r, color.g, color.b, 0f);
            // Writes one quad per segment, _pointCount - 1 in all.
            for (int i = 0; i < _pointCount - 1; i++) {
                TrailElement current = _points[i];
                TrailElement next = _points[i + 1];
                int p1 = vertexIndex + 1;
                int p2 = vertexIndex + 2;
                int p3 = vertexIndex + 3;
                UnityEngine.Vector3[] vertices = _renderLayer.vertices;
                UnityEngine.Vector2[] uvs = _renderLayer.uvs;
                UnityEngine.Color[] colors = _renderLayer.colors;
                // The turn flag set in AddPoint picks the order of the next point's top and bottom
                // for the quad's second and third vertices.
                if (current.obtuse) {
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vertexIndex], current.top, 0f);
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[p1], next.top, 0f);
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[p2], next.bottom, 0f);
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[p3], current.bottom, 0f);
                } else {
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vertexIndex], current.top, 0f);
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[p1], next.bottom, 0f);
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[p2], next.top, 0f);
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[p3], current.bottom, 0f);
                }
                // Texture is spread along the trail in steps of 1/_pointCount. With 5 points,
                // segment 0 samples 0 to 0.2 of the element width, and segment 3 samples 0.6 to
                // 0.8.
                float uvStart = (float)i / (float)_pointCount;
                float uvEnd = (float)(i + 1) / (float)_pointCount;
                float uvWidth = _element.uvTopRight.x - _element.uvTopLeft.x;
                uvs[vertexIndex].x = _element.uvTopLeft.x + uvWidth * uvStart;
                uvs[vertexIndex].y = _element.uvTopLeft.y;
                uvs[p1].x = _element.uvTopLeft.x + uvWidth * uvEnd;
                uvs[p1].y = _element.uvTopRight.y;
                uvs[p2].x = _element.uvBottomLeft.x + uvWidth * uvEnd;
                uvs[p2].y = _element.uvBottomRight.y;
                uvs[p3].x = _element.uvBottomLeft.x + uvWidth * uvStart;
                uvs[p3].y = _element.uvBottomLeft.y;
                float startFade = 1f;
                float endFade = 1f;
                // The oldest _fadeOutPoints segments ramp from clear to full alpha. With 4 fade
                // points, segment 0 goes from 0 to 0.25, and segment 3 goes from 0.75 to 1. When
                // fadeOutPoints is 0 this branch is skipped, so there is no division by zero.
                if (i < _fadeOutPoints) {
                    startFade = (float)i / (float)_fadeOutPoints;
                    endFade = (float)(i + 1) / (float)_fadeOutPoints;
                }
                if (startFade < 1f || endFade < 1f) {
                    UnityEngine.Color startColor = UnityEngine.Color.Lerp(clearColor, fullColor, startFade);
                    UnityEngine.Color endColor = UnityEngine.Color.Lerp(clearColor, fullColor, endFade);
                    colors[vertexIndex] = startColor;
                    colors[p1] = endColor;
                    colors[p2] = endColor;
                    colors[p3] = startColor;
                } else {
                    colors[vertexIndex] = fullColor;
                    colors[p1] = fullColor;
                    colors[p2] = fullColor;
                    colors[p3] = fullColor;
                }
                vertexIndex += 4;
            }
        }
    }
    public void AddPoint(float x, float y) {
        bool tooClose = false;
        if (_pointCount > 0) {
            // Stored y values are relative to the scroll offset, so the new point's y has the
            // offset subtracted before the distance is measured.
            float distance = NMMath.calcDistance(x, y - _offsetY, _points[_pointCount - 1].pos.x, _points[_pointCount - 1].pos.y);
            tooClose = distance < _minDistance;
        }
        // While the timer has not run out or the point is within _minDistance, the newest point
        // moves to follow the input, so points stay spaced in time and distance.
        if (_pointCount > 0 && (_lastPointAddedTime > 0f || tooClose)) {
            _points[_pointCount - 1].pos.x = x;
            _points[_pointCount - 1].pos.y = y - _offsetY;
            _points[_pointCount - 1].width = _trailWidth;
        } else {
            // Appends while room remains. Once full, every point shifts down one slot, dropping
            // the oldest, and the new point takes the last slot.
            if (_pointCount < _length) {
                _points[_pointCount] = new TrailElement(new UnityEngine.Vector2(x, y - _offsetY), _trailWidth);
                _pointCount++;
            } else {
                for (int i = 0; i < _points.Length - 1; i++) {
                    _points[i].pos.x = _points[i + 1].pos.x;
                    _points[i].pos.y = _points[i + 1].pos.y;
                    _points[i].width = _points[i + 1].width;
                    _points[i].obtuse = _points[i + 1].obtuse;
                }
                _points[_pointCount - 1].pos.x = x;
                _points[_pointCount - 1].pos.y = y - _offsetY;
                _points[_pointCount - 1].width = _trailWidth;
            }
            // Restarts the add timer only when a point was actually appended or shifted in.
            _lastPointAddedTime = _pointAddRate;
        }
        // With at least three points, compares the normals of the last two segments. A positive
        // dot product means the direction turned by less than 90 degrees; a straight line gives a
        // positive dot, so the flag is true. The flag is stored on the middle point, whose segment
        // it governs in PopulateRenderLayer.
        if (_pointCount > 2) {
            UnityEngine.Vector2 first = _points[_pointCount - 3].pos;
            UnityEngine.Vector2 middle = _points[_pointCount - 2].pos;
            UnityEngine.Vector2 last = _points[_pointCount - 1].pos;
            UnityEngine.Vector2 firstNormal = new UnityEngine.Vector2(first.y - middle.y, middle.x - first.x);
            UnityEngine.Vector2 secondNormal = new UnityEngine.Vector2(middle.y - last.y, last.x - middle.x);
            float dot = UnityEngine.Vector2.Dot(firstNormal, secondNormal);
            _points[_pointCount - 2].obtuse = dot > 0f;
        }
        Refresh();
    }
    public float baseAlpha {
        // Only sets the value the removal fade starts from; it does not change the current alpha.
        set {
            _baseAlpha = value;
        }
    }
    public void StartRemove() {
        // Begins the fade driven by Update; progress restarts at 0 so the fade always runs its
        // full length.
        _state = TrailStates.TrailState_Removing;
        _progress = 0f;
    }
    public virtual float trailWidth {
        get {
            return _trailWidth;
        }
        set {
            _trailWidth = value;
        }
    }
    public virtual float pointAddRate {
        get {
            return _pointAddRate;
        }
        set {
            _pointAddRate = value;
        }
    }
    public virtual int fadeOutPoints {
        get {
            return _fadeOutPoints;
        }
        set {
            _fadeOutPoints = value;
        }
    }
    public virtual TrailStates state {
        get {
            return _state;
        }
        set {
            _state = value;
        }
    }
    public virtual float expandSpeed {
        get {
            return _expandSpeed;
        }
        set {
            _expandSpeed = value;
        }
    }
}
