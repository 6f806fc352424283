// Stands in for the Futile 2D framework's touch handling (FTouch, FTouchPhase,
// FCapturedTouchableInterface, FSingleTouchableInterface, FTouchManager) and FButton, written from
// the game's calls. Touches come from UnityEngine.Input.
using System.Collections.Generic;
using UnityEngine;

public enum FTouchPhase
{
    Began,
    Moved,
    Stationary,
    Ended,
    Canceled
}

public class FTouch
{
    public int fingerId;
    /// <summary>Futile coordinates: the centre of the screen is (0, 0).</summary>
    public Vector2 position;
    public FTouchPhase phase;
}

public interface FCapturedTouchableInterface
{
}

public interface FSingleTouchableInterface : FCapturedTouchableInterface
{
    bool HandleSingleTouchBegan(FTouch touch);
    void HandleSingleTouchMoved(FTouch touch);
    void HandleSingleTouchEnded(FTouch touch);
    void HandleSingleTouchCanceled(FTouch touch);
}

/// <summary>
/// Offers each new touch to the targets from the topmost down (a later stage before an earlier one;
/// within a stage, what is drawn later first); the first whose HandleSingleTouchBegan returns true
/// gets that touch's moves, end or cancel.
/// </summary>
public class FTouchManager
{
    public static bool isEnabled = true;

    private List<FSingleTouchableInterface> _targets = new List<FSingleTouchableInterface>();
    private Dictionary<int, FSingleTouchableInterface> _owners = new Dictionary<int, FSingleTouchableInterface>();

    public void AddSingleTouchTarget(FSingleTouchableInterface touchable)
    {
        if (!_targets.Contains(touchable))
        {
            _targets.Add(touchable);
        }
    }

    public void RemoveSingleTouchTarget(FSingleTouchableInterface touchable)
    {
        _targets.Remove(touchable);
        foreach (int fingerId in new List<int>(_owners.Keys))
        {
            if (_owners[fingerId] == touchable)
            {
                _owners.Remove(fingerId);
            }
        }
    }

    public void Update()
    {
        if (!isEnabled)
        {
            return;
        }
        // Only Input.touches are read in this stub, so the mouse produces no touches, unlike
        // Futile, which can turn mouse clicks into touches.
        foreach (Touch touch in Input.touches)
        {
            FTouch fTouch = new FTouch();
            fTouch.fingerId = touch.fingerId;
            fTouch.position = new Vector2(touch.position.x - Futile.screen.halfWidth, touch.position.y - Futile.screen.halfHeight);
            fTouch.phase = (FTouchPhase)touch.phase;
            if (fTouch.phase == FTouchPhase.Began)
            {
                _owners.Remove(fTouch.fingerId);
                foreach (FSingleTouchableInterface target in TargetsTopFirst())
                {
                    if (target.HandleSingleTouchBegan(fTouch))
                    {
                        _owners[fTouch.fingerId] = target;
                        break;
                    }
                }
                continue;
            }
            if (!_owners.TryGetValue(fTouch.fingerId, out FSingleTouchableInterface owner))
            {
                continue;
            }
            if (fTouch.phase == FTouchPhase.Ended)
            {
                _owners.Remove(fTouch.fingerId);
                owner.HandleSingleTouchEnded(fTouch);
            }
            else if (fTouch.phase == FTouchPhase.Canceled)
            {
                _owners.Remove(fTouch.fingerId);
                owner.HandleSingleTouchCanceled(fTouch);
            }
            else
            {
                owner.HandleSingleTouchMoved(fTouch);
            }
        }
    }

    /// <summary>Targets on stages in touch order, then any others, the last registered first.</summary>
    private List<FSingleTouchableInterface> TargetsTopFirst()
    {
        List<FSingleTouchableInterface> ordered = new List<FSingleTouchableInterface>();
        for (int i = Futile.stages.Count - 1; i >= 0; i--)
        {
            CollectTopFirst(Futile.stages[i], ordered);
        }
        for (int i = _targets.Count - 1; i >= 0; i--)
        {
            if (!ordered.Contains(_targets[i]))
            {
                ordered.Add(_targets[i]);
            }
        }
        return ordered;
    }

    private void CollectTopFirst(FNode node, List<FSingleTouchableInterface> ordered)
    {
        if (node is FContainer container)
        {
            for (int i = container.children.Count - 1; i >= 0; i--)
            {
                CollectTopFirst(container.children[i], ordered);
            }
        }
        if (node is FSingleTouchableInterface target && _targets.Contains(target))
        {
            ordered.Add(target);
        }
    }
}

/// <summary>
/// A sprite with an optional label that takes a touch landing in hitRect (in the sprite's space, so
/// a sprite resized through width/height resizes it too) while it is on a stage,
/// visible and enabled; SignalRelease fires when that touch ends within hitRect grown by
/// expansionAmount, SignalReleaseOutside when it ends elsewhere or is cancelled.
/// </summary>
public class FButton : FContainer, FSingleTouchableInterface
{
    public delegate void ButtonSignalDelegate(FButton button);

    public event ButtonSignalDelegate SignalPress;
    public event ButtonSignalDelegate SignalRelease;
    public event ButtonSignalDelegate SignalReleaseOutside;

    protected FSprite _sprite;
    protected FLabel _label;
    protected bool _isTouchDown;
    protected string _upElementName;
    protected string _downElementName;
    protected bool _hasColors;
    protected Color _upColor;
    protected Color _downColor;

    public FButton(string upElementName)
    {
        _upElementName = upElementName;
        _downElementName = upElementName;
        _sprite = new FSprite(upElementName);
        AddChild(_sprite);
        hitRect = _sprite.textureRect;
        expansionAmount = 10f;
        isEnabled = true;
        EnableSingleTouch();
    }

    public FSprite sprite { get { return _sprite; } }
    public FLabel label { get { return _label; } }
    public Rect hitRect { get; set; }
    public float expansionAmount { get; set; }
    public bool isEnabled { get; set; }

    /// <summary>
    /// overElementName is ignored in this stub. Futile's button can show that element while the
    /// mouse is over it.
    /// </summary>
    public void SetElements(string upElementName, string downElementName, string overElementName)
    {
        _upElementName = upElementName;
        _downElementName = downElementName;
        _sprite.SetElementByName(_isTouchDown ? downElementName : upElementName);
    }

    public void SetColors(Color upColor, Color downColor)
    {
        _hasColors = true;
        _upColor = upColor;
        _downColor = downColor;
        _sprite.color = _isTouchDown ? downColor : upColor;
    }

    public virtual FLabel AddLabel(string fontName, string text, Color color)
    {
        return AddLabel(fontName, text, new FTextParams(), color);
    }

    public virtual FLabel AddLabel(string fontName, string text, FTextParams textParams, Color color)
    {
        if (_label != null)
        {
            _label.RemoveFromContainer();
        }
        _label = new FLabel(fontName, text, textParams);
        _label.color = color;
        AddChild(_label);
        return _label;
    }

    private void SetTouchDown(bool down)
    {
        _isTouchDown = down;
        if (_downElementName != _upElementName)
        {
            _sprite.SetElementByName(down ? _downElementName : _upElementName);
        }
        if (_hasColors)
        {
            _sprite.color = down ? _downColor : _upColor;
        }
    }

    private bool IsInside(FTouch touch, float expansion)
    {
        Rect rect = hitRect;
        return new Rect(rect.x - expansion, rect.y - expansion, rect.width + expansion * 2f, rect.height + expansion * 2f).Contains(_sprite.GlobalToLocal(touch.position));
    }

    public bool HandleSingleTouchBegan(FTouch touch)
    {
        for (FNode node = this; node != null; node = node.container)
        {
            if (!node.isVisible)
            {
                return false;
            }
        }
        if (!isEnabled || !IsInside(touch, 0f))
        {
            return false;
        }
        SetTouchDown(true);
        if (SignalPress != null)
        {
            SignalPress(this);
        }
        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch)
    {
        bool inside = IsInside(touch, expansionAmount);
        if (inside != _isTouchDown)
        {
            SetTouchDown(inside);
        }
    }

    public void HandleSingleTouchEnded(FTouch touch)
    {
        SetTouchDown(false);
        if (IsInside(touch, expansionAmount))
        {
            if (SignalRelease != null)
            {
                SignalRelease(this);
            }
        }
        else if (SignalReleaseOutside != null)
        {
            SignalReleaseOutside(this);
        }
    }

    public void HandleSingleTouchCanceled(FTouch touch)
    {
        SetTouchDown(false);
        if (SignalReleaseOutside != null)
        {
            SignalReleaseOutside(this);
        }
    }
}
