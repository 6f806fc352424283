// Stands in for the Futile 2D framework's scene graph (FNode, FContainer, FStage, FFacetNode,
// FFacetElementNode, FSprite, FSliceSprite, FRadialWipeSprite, FSubSprite, FLabel), written from
// the game's calls: real transforms, containers, stage events and sizes; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a scene tree of nodes in containers, whose positions, scales and rotations are combined
/// through their parents by UpdateConcatenatedMatrix for LocalToGlobal and GlobalToLocal. A
/// container passes a stage's arrival and departure down its whole subtree. On arrival each node
/// adds its update callback and its touch target, and on departure it removes them, so
/// ListenForUpdate and EnableSingleTouch work whether they are called before or after the node
/// reaches a stage. Sprites and labels only keep local rectangles sized from their element or font,
/// and nothing is drawn.
/// </summary>
public class FNode
{
    protected float _x;
    protected float _y;
    protected float _scaleX = 1f;
    protected float _scaleY = 1f;
    protected float _rotation;
    protected float _alpha = 1f;
    protected bool _isVisible = true;
    protected bool _isOnStage;
    protected FContainer _container;
    protected FStage _stage;
    protected FMatrix _concatenatedMatrix = new FMatrix();

    public object data;

    private Futile.FutileUpdateDelegate _updateDelegate;
    private bool _isSingleTouchEnabled;

    public float x { get { return _x; } set { _x = value; } }
    public float y { get { return _y; } set { _y = value; } }
    public float scaleX { get { return _scaleX; } set { _scaleX = value; } }
    public float scaleY { get { return _scaleY; } set { _scaleY = value; } }

    /// <summary>Reads scaleX; sets both.</summary>
    public float scale { get { return _scaleX; } set { _scaleX = _scaleY = value; } }

    /// <summary>Degrees, clockwise on screen.</summary>
    public float rotation { get { return _rotation; } set { _rotation = value; } }
    public float alpha { get { return _alpha; } set { _alpha = value; } }
    public bool isVisible { get { return _isVisible; } set { _isVisible = value; } }
    public FContainer container { get { return _container; } }

    /// <summary>The stage the node is on, or null while it is not on one.</summary>
    public FStage stage { get { return _stage; } }

    public Vector2 GetPosition()
    {
        return new Vector2(_x, _y);
    }

    public void SetPosition(float x, float y)
    {
        _x = x;
        _y = y;
    }

    /// <summary>The transform from this node's space to the space of its outermost container.</summary>
    internal FMatrix UpdateConcatenatedMatrix()
    {
        _concatenatedMatrix.SetNode(_x, _y, _scaleX, _scaleY, _rotation, _container == null ? null : _container.UpdateConcatenatedMatrix());
        return _concatenatedMatrix;
    }

    public Vector2 LocalToGlobal(Vector2 localVector)
    {
        return UpdateConcatenatedMatrix().Transform(localVector);
    }

    public Vector2 GlobalToLocal(Vector2 globalVector)
    {
        return UpdateConcatenatedMatrix().InverseTransform(globalVector);
    }

    public void RemoveFromContainer()
    {
        if (_container != null)
        {
            _container.RemoveChild(this);
        }
    }

    public void MoveToFront()
    {
        if (_container != null)
        {
            _container.MoveChild(this, -1);
        }
    }

    public void MoveToBack()
    {
        if (_container != null)
        {
            _container.MoveChild(this, 0);
        }
    }

    /// <summary>The callback rides on Futile.instance.SignalUpdate while the node is on a stage.</summary>
    public void ListenForUpdate(Futile.FutileUpdateDelegate handleUpdateCallback)
    {
        RemoveListenForUpdate();
        _updateDelegate = handleUpdateCallback;
        if (_isOnStage)
        {
            Futile.instance.SignalUpdate += _updateDelegate;
        }
    }

    public void RemoveListenForUpdate()
    {
        if (_isOnStage && _updateDelegate != null)
        {
            Futile.instance.SignalUpdate -= _updateDelegate;
        }
        _updateDelegate = null;
    }

    /// <summary>The node (an FSingleTouchableInterface) is a touch target while it is on a stage.</summary>
    public void EnableSingleTouch()
    {
        if (!_isSingleTouchEnabled && _isOnStage)
        {
            Futile.touchManager.AddSingleTouchTarget((FSingleTouchableInterface)this);
        }
        _isSingleTouchEnabled = true;
    }

    public void DisableSingleTouch()
    {
        if (_isSingleTouchEnabled && _isOnStage)
        {
            Futile.touchManager.RemoveSingleTouchTarget((FSingleTouchableInterface)this);
        }
        _isSingleTouchEnabled = false;
    }

    /// <summary>Raised (for the whole subtree) when the node comes onto a stage.</summary>
    public virtual void HandleAddedToStage()
    {
        _isOnStage = true;
        if (_updateDelegate != null)
        {
            Futile.instance.SignalUpdate += _updateDelegate;
        }
        if (_isSingleTouchEnabled)
        {
            Futile.touchManager.AddSingleTouchTarget((FSingleTouchableInterface)this);
        }
    }

    /// <summary>Raised (for the whole subtree) when the node leaves its stage.</summary>
    public virtual void HandleRemovedFromStage()
    {
        _isOnStage = false;
        _stage = null;
        if (_updateDelegate != null)
        {
            Futile.instance.SignalUpdate -= _updateDelegate;
        }
        if (_isSingleTouchEnabled)
        {
            Futile.touchManager.RemoveSingleTouchTarget((FSingleTouchableInterface)this);
        }
    }

    internal bool isOnStage { get { return _isOnStage; } }

    internal void SetStage(FStage stage)
    {
        _stage = stage;
    }

    internal void SetContainer(FContainer container)
    {
        _container = container;
    }
}

public class FContainer : FNode
{
    protected List<FNode> _childNodes = new List<FNode>();

    internal List<FNode> children { get { return _childNodes; } }

    /// <summary>Adds the node on top of the others (a node already here is moved to the top).</summary>
    public virtual void AddChild(FNode node)
    {
        if (node.container == this)
        {
            MoveChild(node, -1);
            return;
        }
        node.RemoveFromContainer();
        _childNodes.Add(node);
        node.SetContainer(this);
        if (_isOnStage)
        {
            node.SetStage(_stage);
            node.HandleAddedToStage();
        }
    }

    public void RemoveChild(FNode node)
    {
        if (node.container != this)
        {
            return;
        }
        _childNodes.Remove(node);
        node.SetContainer(null);
        if (node.isOnStage)
        {
            node.HandleRemovedFromStage();
        }
    }

    /// <summary>Index -1 is the top.</summary>
    internal void MoveChild(FNode node, int index)
    {
        _childNodes.Remove(node);
        _childNodes.Insert(index < 0 ? _childNodes.Count : index, node);
    }

    public override void HandleAddedToStage()
    {
        base.HandleAddedToStage();
        foreach (FNode child in _childNodes.ToArray())
        {
            if (child.container == this && !child.isOnStage)
            {
                child.SetStage(_stage);
                child.HandleAddedToStage();
            }
        }
    }

    public override void HandleRemovedFromStage()
    {
        base.HandleRemovedFromStage();
        foreach (FNode child in _childNodes.ToArray())
        {
            if (child.container == this && child.isOnStage)
            {
                child.HandleRemovedFromStage();
            }
        }
    }
}

public class FStage : FContainer
{
    public string name;

    public FStage(string name)
    {
        this.name = name;
        renderer = new FRenderer();
    }

    public FRenderer renderer { get; private set; }

    /// <summary>
    /// Does nothing in this stub. In Futile it marks the stage so that its render layers are
    /// rebuilt on the next update.
    /// </summary>
    public void HandleFacetsChanged()
    {
    }

    internal void HandleAddedToFutile()
    {
        SetStage(this);
        HandleAddedToStage();
    }
}

public class FFacetNode : FNode
{
    protected int _firstFacetIndex = -1;
    protected FRenderLayer _renderLayer = new FRenderLayer();
    protected FFacetType _facetType;
    protected int _numberOfFacetsNeeded;

    public FShader shader { get; set; } = FShader.Basic;
}

public class FFacetElementNode : FFacetNode
{
    protected FAtlasElement _element;

    public FAtlasElement element
    {
        get { return _element; }
        set
        {
            _element = value;
            HandleElementChanged();
        }
    }

    public void SetElementByName(string elementName)
    {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }

    protected void Init(FFacetType facetType, FAtlasElement element, int numberOfFacetsNeeded)
    {
        _facetType = facetType;
        _numberOfFacetsNeeded = numberOfFacetsNeeded;
        this.element = element;
    }

    protected virtual void HandleElementChanged()
    {
    }
}

/// <summary>An element drawn at its source size times the node's scale, placed by its anchor.</summary>
public class FSprite : FFacetElementNode
{
    protected bool _isMeshDirty;
    protected bool _isAlphaDirty;
    protected float _anchorX = 0.5f;
    protected float _anchorY = 0.5f;
    protected Color _color = Color.white;
    protected Color _alphaColor = Color.white;
    protected Rect _localRect;

    protected FSprite()
    {
    }

    public FSprite(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName))
    {
    }

    public FSprite(FAtlasElement element)
    {
        Init(FFacetType.Quad, element, 1);
    }

    protected override void HandleElementChanged()
    {
        UpdateLocalVertices();
    }

    /// <summary>The unscaled size of what is drawn.</summary>
    protected virtual Vector2 localSize { get { return _element.sourceSize; } }

    public virtual void UpdateLocalVertices()
    {
        Vector2 size = localSize;
        _localRect = new Rect(-_anchorX * size.x, -_anchorY * size.y, size.x, size.y);
        _isMeshDirty = true;
    }

    /// <summary>
    /// Empty in this stub, so no vertices are written. In Futile it fills the sprite's quad in its
    /// render layer.
    /// </summary>
    public virtual void PopulateRenderLayer()
    {
    }

    /// <summary>
    /// Only the node's own alpha at the moment of setting goes into _alphaColor, so a later alpha
    /// change or a container's alpha has no effect here, unlike Futile, which multiplies in the
    /// alpha of every enclosing container.
    /// </summary>
    public Color color
    {
        get { return _color; }
        set
        {
            _color = value;
            _alphaColor = new Color(value.r, value.g, value.b, value.a * _alpha);
            _isAlphaDirty = true;
        }
    }

    public virtual float width
    {
        get { return _scaleX * _localRect.width; }
        set { _scaleX = value / _localRect.width; }
    }

    public virtual float height
    {
        get { return _scaleY * _localRect.height; }
        set { _scaleY = value / _localRect.height; }
    }

    public float anchorX { get { return _anchorX; } set { _anchorX = value; UpdateLocalVertices(); } }
    public float anchorY { get { return _anchorY; } set { _anchorY = value; UpdateLocalVertices(); } }

    /// <summary>The drawn rectangle in the sprite's own (unscaled) space.</summary>
    public Rect textureRect { get { return _localRect; } }
    public Rect localRect { get { return _localRect; } }
}

/// <summary>A nine-sliced element: width and height set its size instead of its scale.</summary>
public class FSliceSprite : FSprite
{
    private float _sliceWidth;
    private float _sliceHeight;
    public float insetTop;
    public float insetRight;
    public float insetBottom;
    public float insetLeft;

    public FSliceSprite(string elementName, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
        : this(Futile.atlasManager.GetElementWithName(elementName), width, height, insetTop, insetRight, insetBottom, insetLeft)
    {
    }

    public FSliceSprite(FAtlasElement element, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
    {
        _sliceWidth = width;
        _sliceHeight = height;
        this.insetTop = insetTop;
        this.insetRight = insetRight;
        this.insetBottom = insetBottom;
        this.insetLeft = insetLeft;
        Init(FFacetType.Quad, element, 9);
    }

    protected override Vector2 localSize { get { return new Vector2(_sliceWidth, _sliceHeight); } }

    public override float width
    {
        get { return _scaleX * _sliceWidth; }
        set { _sliceWidth = value; UpdateLocalVertices(); }
    }

    public override float height
    {
        get { return _scaleY * _sliceHeight; }
        set { _sliceHeight = value; UpdateLocalVertices(); }
    }
}

/// <summary>Shows percentage (0..1) of the element as a wipe around its centre.</summary>
public class FRadialWipeSprite : FSprite
{
    public bool isClockwise;
    public float baseAngle;
    public float percentage;

    public FRadialWipeSprite(string elementName, bool isClockwise, float baseAngle, float percentage) : base(elementName)
    {
        this.isClockwise = isClockwise;
        this.baseAngle = baseAngle;
        this.percentage = percentage;
    }
}

/// <summary>Part of an element, given as a rectangle in 0..1 units of the element.</summary>
public class FSubSprite : FSprite
{
    private Rect _uvRect;

    public FSubSprite(string elementName, Rect uvRect)
    {
        _uvRect = uvRect;
        Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), 1);
    }

    protected override Vector2 localSize { get { return new Vector2(_element.sourceSize.x * _uvRect.width, _element.sourceSize.y * _uvRect.height); } }
}

/// <summary>
/// Text in a font whose glyphs all have the font's charWidth: the text is as wide as its longest
/// line and as high as its lines, placed by its anchor.
/// </summary>
public class FLabel : FFacetElementNode
{
    protected FFont _font;
    protected string _text;
    protected FTextParams _textParams;
    protected float _anchorX = 0.5f;
    protected float _anchorY = 0.5f;
    protected Color _color = Color.white;
    protected Rect _textRect;

    public FLabel(string fontName, string text) : this(fontName, text, new FTextParams())
    {
    }

    public FLabel(string fontName, string text, FTextParams textParams)
    {
        _font = Futile.atlasManager.GetFontWithName(fontName);
        _textParams = textParams ?? new FTextParams();
        this.text = text;
    }

    public string text
    {
        get { return _text; }
        set
        {
            _text = value ?? string.Empty;
            UpdateTextRect();
        }
    }

    /// <summary>The lines the text is shown in.</summary>
    protected virtual string[] GetLines()
    {
        return _text.Split('\n');
    }

    /// <summary>
    /// Every character counts as charWidth here, so "ab\ncde" with charWidth 10 is 3 × 10 = 30
    /// wide. Futile instead measures each glyph's own advance and kerning.
    /// </summary>
    protected void UpdateTextRect()
    {
        string[] lines = GetLines();
        int longest = 0;
        foreach (string line in lines)
        {
            longest = Math.Max(longest, line.TrimEnd('\r').Length);
        }
        float width = longest * _font.charWidth;
        float height = lines.Length * _font.lineHeight + (lines.Length - 1) * _textParams.lineHeightOffset;
        _textRect = new Rect(-_anchorX * width, -_anchorY * height, width, height);
    }

    /// <summary>The text's rectangle in the label's own (unscaled) space.</summary>
    public Rect textRect { get { return _textRect; } }

    public Color color { get { return _color; } set { _color = value; } }
    public float anchorX { get { return _anchorX; } set { _anchorX = value; UpdateTextRect(); } }
    public float anchorY { get { return _anchorY; } set { _anchorY = value; UpdateTextRect(); } }
}
