// Stands in for the Futile add-ons that the game uses (FSpacer, FSpacerType, FLabelShadow,
// FLabelWrap), written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FSpacerType
{
    Horizontal,
    Vertical
}

/// <summary>
/// Lays the children added with AddChild out in a row (left to right) or a column (top to bottom),
/// spacing apart, inside the margins, centred on the other axis and on the spacer's origin. Children
/// added with AddStaticChild stay where they are put. UpdatePositions sets width and height.
/// </summary>
public class FSpacer : FContainer
{
    private FSpacerType _type;
    private List<FNode> _spacedChildren = new List<FNode>();

    public float spacing;
    public float marginTop;
    public float marginBottom;
    public float marginLeft;
    public float marginRight;

    public FSpacer(FSpacerType type, bool autoUpdate = true)
    {
        _type = type;
        this.autoUpdate = autoUpdate;
    }

    /// <summary>When true, every AddChild lays the children out again.</summary>
    public bool autoUpdate { get; set; }
    public float width { get; set; }
    public float height { get; set; }

    /// <summary>The spacer's size as a rectangle from (0, 0).</summary>
    public Rect bounds { get { return new Rect(0f, 0f, width, height); } }

    public override void AddChild(FNode node)
    {
        if (!_spacedChildren.Contains(node))
        {
            _spacedChildren.Add(node);
        }
        base.AddChild(node);
        if (autoUpdate)
        {
            UpdatePositions();
        }
    }

    public void AddStaticChild(FNode node)
    {
        _spacedChildren.Remove(node);
        base.AddChild(node);
    }

    public void UpdatePositions()
    {
        _spacedChildren.RemoveAll(node => node.container != this);
        bool horizontal = _type == FSpacerType.Horizontal;
        float length = spacing * Math.Max(0, _spacedChildren.Count - 1);
        float across = 0f;
        List<Rect> rects = new List<Rect>();
        foreach (FNode node in _spacedChildren)
        {
            Rect rect = BoundsIn(node);
            rects.Add(rect);
            length += horizontal ? rect.width : rect.height;
            across = Math.Max(across, horizontal ? rect.height : rect.width);
        }
        width = horizontal ? marginLeft + length + marginRight : marginLeft + across + marginRight;
        height = horizontal ? marginTop + across + marginBottom : marginTop + length + marginBottom;
        float cursor = horizontal ? -width * 0.5f + marginLeft : height * 0.5f - marginTop;
        for (int i = 0; i < rects.Count; i++)
        {
            Rect rect = rects[i];
            FNode node = _spacedChildren[i];
            if (horizontal)
            {
                node.x = cursor - rect.xMin;
                node.y = (marginBottom - marginTop) * 0.5f - (rect.yMin + rect.height * 0.5f);
                cursor += rect.width + spacing;
            }
            else
            {
                node.y = cursor - rect.yMax;
                node.x = (marginLeft - marginRight) * 0.5f - (rect.xMin + rect.width * 0.5f);
                cursor -= rect.height + spacing;
            }
        }
    }

    /// <summary>What the node covers in its container's space, as if it stood at (0, 0).</summary>
    private static Rect BoundsIn(FNode node)
    {
        Rect rect = LocalBounds(node);
        return new Rect(rect.x * node.scaleX, rect.y * node.scaleY, rect.width * node.scaleX, rect.height * node.scaleY);
    }

    private static Rect LocalBounds(FNode node)
    {
        if (node is FSpacer spacer)
        {
            return new Rect(-spacer.width * 0.5f, -spacer.height * 0.5f, spacer.width, spacer.height);
        }
        if (node is FButton button)
        {
            return button.hitRect;
        }
        if (node is FLabel label)
        {
            return label.textRect;
        }
        if (node is FSprite sprite)
        {
            return sprite.textureRect;
        }
        if (!(node is FContainer container) || container.children.Count == 0)
        {
            return new Rect(0f, 0f, 0f, 0f);
        }
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (FNode child in container.children)
        {
            Rect rect = BoundsIn(child);
            minX = Math.Min(minX, child.x + rect.xMin);
            minY = Math.Min(minY, child.y + rect.yMin);
            maxX = Math.Max(maxX, child.x + rect.xMax);
            maxY = Math.Max(maxY, child.y + rect.yMax);
        }
        return new Rect(minX, minY, maxX - minX, maxY - minY);
    }
}

/// <summary>A label with a drop shadow (the shadow's settings are kept; nothing is drawn).</summary>
public class FLabelShadow : FLabel
{
    public FLabelShadow(string fontName, string text) : base(fontName, text)
    {
    }

    public float shadowAlpha { get; set; } = 0.5f;
    public float shadowOffsetX { get; set; } = 2f;
    public float shadowOffsetY { get; set; } = -2f;
}

/// <summary>A label whose text is broken into lines, at spaces, no wider than maxLineWidth.</summary>
public class FLabelWrap : FLabel
{
    private float _maxLineWidth;

    public FLabelWrap(string fontName, string text, float maxLineWidth, FTextParams textParams = null) : base(fontName, text, textParams)
    {
        this.maxLineWidth = maxLineWidth;
    }

    public float maxLineWidth
    {
        get { return _maxLineWidth; }
        set
        {
            _maxLineWidth = value;
            UpdateTextRect();
        }
    }

    protected override string[] GetLines()
    {
        if (_maxLineWidth <= 0f)
        {
            return base.GetLines();
        }
        int maxChars = Math.Max(1, (int)(_maxLineWidth / _font.charWidth));
        List<string> lines = new List<string>();
        foreach (string paragraph in base.GetLines())
        {
            string line = string.Empty;
            foreach (string word in paragraph.Split(' '))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > maxChars)
                {
                    lines.Add(line);
                    line = word;
                }
                else
                {
                    line = line.Length > 0 ? line + " " + word : word;
                }
            }
            lines.Add(line);
        }
        return lines.ToArray();
    }
}
