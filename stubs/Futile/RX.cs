// Stands in for Futile's "RX" utilities that the game uses (RXMath, RXUtils, RXColor,
// RXRectExtensions, RXScroller), written from the game's calls.
using System;
using UnityEngine;

public static class RXMath
{
    /// <summary>The remainder with the divisor's sign: Mod(-0.25, 1) is 0.75.</summary>
    public static float Mod(float dividend, float divisor)
    {
        float result = dividend % divisor;
        return result != 0f && (result < 0f) != (divisor < 0f) ? result + divisor : result;
    }

    public static int Mod(int dividend, int divisor)
    {
        int result = dividend % divisor;
        return result != 0 && (result < 0) != (divisor < 0) ? result + divisor : result;
    }

    /// <summary>Goes from 0 up to range and back down to 0 as input goes from 0 to 2 * range.</summary>
    public static float PingPong(float input, float range)
    {
        float position = Mod(input, range * 2f);
        return position > range ? range * 2f - position : position;
    }
}

public static class RXUtils
{
    /// <summary>The direction of the vector in degrees, clockwise from the x axis (as node rotation).</summary>
    public static float GetAngle(Vector2 vector)
    {
        return -(float)(Math.Atan2(vector.y, vector.x) * 180.0 / Math.PI);
    }
}

public static class RXColor
{
    /// <summary>Hue (wrapping, 1 is a full turn), saturation and luminance from 0 to 1.</summary>
    public static Color ColorFromHSL(float hue, float saturation, float luminance)
    {
        float h = RXMath.Mod(hue, 1f) * 6f;
        float chroma = (1f - Math.Abs(2f * luminance - 1f)) * saturation;
        float second = chroma * (1f - Math.Abs(RXMath.Mod(h, 2f) - 1f));
        float r = 0f, g = 0f, b = 0f;
        switch ((int)h)
        {
            case 0: r = chroma; g = second; break;
            case 1: r = second; g = chroma; break;
            case 2: g = chroma; b = second; break;
            case 3: g = second; b = chroma; break;
            case 4: r = second; b = chroma; break;
            default: r = chroma; b = second; break;
        }
        float m = luminance - chroma * 0.5f;
        return new Color(r + m, g + m, b + m, 1f);
    }
}

public static class RXRectExtensions
{
    /// <summary>The rectangle grown by expansionAmount on every side.</summary>
    public static Rect CloneWithExpansion(this Rect rect, float expansionAmount)
    {
        return new Rect(rect.x - expansionAmount, rect.y - expansionAmount, rect.width + expansionAmount * 2f, rect.height + expansionAmount * 2f);
    }
}

/// <summary>
/// A scroll position that a drag moves against the finger (dragging up by 10 lowers it by 10),
/// with a rubber band past the bounds, and that keeps the drag's speed after release, slowing down
/// and springing back inside the bounds. Update() is called once a frame.
/// </summary>
public class RXScroller
{
    private const float Friction = 0.94f;
    private const float Spring = 0.2f;

    private float _pos;
    private float _speed;
    private float _previousPos;
    private bool _isDragging;
    private float _dragStartTouch;
    private float _dragStartPos;

    public RXScroller(float position, float boundsMin, float boundsMax)
    {
        _pos = position;
        this.boundsMin = boundsMin;
        this.boundsMax = boundsMax;
    }

    public float boundsMin { get; private set; }
    public float boundsMax { get; private set; }

    public void SetPos(float pos)
    {
        _pos = pos;
        _previousPos = pos;
        _speed = 0f;
    }

    public float GetPos()
    {
        return _pos;
    }

    public void BeginDrag(float pos)
    {
        _isDragging = true;
        _dragStartTouch = pos;
        _dragStartPos = _pos;
        _previousPos = _pos;
        _speed = 0f;
    }

    public void UpdateDrag(float pos)
    {
        float target = _dragStartPos - (pos - _dragStartTouch);
        if (target < boundsMin)
        {
            target = boundsMin + (target - boundsMin) * 0.5f;
        }
        else if (target > boundsMax)
        {
            target = boundsMax + (target - boundsMax) * 0.5f;
        }
        _pos = target;
    }

    public void EndDrag(float pos)
    {
        UpdateDrag(pos);
        _speed = _pos - _previousPos;
        _isDragging = false;
    }

    /// <summary>Returns whether the position is still moving.</summary>
    public bool Update()
    {
        if (_isDragging)
        {
            _speed = _pos - _previousPos;
            _previousPos = _pos;
            return true;
        }
        _pos += _speed;
        _speed *= Friction;
        float outside = _pos < boundsMin ? boundsMin - _pos : _pos > boundsMax ? boundsMax - _pos : 0f;
        if (outside != 0f)
        {
            _speed *= 0.5f;
            _pos += outside * Spring;
        }
        if (Math.Abs(_speed) < 0.01f && Math.Abs(outside) < 0.01f)
        {
            _speed = 0f;
            _pos += outside;
            return false;
        }
        return true;
    }
}
