using System;
using UnityEngine;

/// <summary>
/// An easing function: maps progress 0..1 to eased progress, 0 at 0 and 1 at 1.
/// </summary>
public delegate float EaseMethod(float t);

/// <summary>
/// The easing functions that NMMath.Lerp_ease and Lerp_clamp_ease take.
/// </summary>
public static class EaseMethods
{
    public static readonly EaseMethod easeMethodInOutSine = NMMath.EaseInOutSine;
    public static readonly EaseMethod easeMethodOutQuint = NMMath.EaseOutQuint;
    public static readonly EaseMethod easeMethodInQuint = NMMath.EaseInQuint;
    public static readonly EaseMethod easeMethodInCubic = NMMath.EaseInCubic;
    public static readonly EaseMethod easeMethodOutCubic = NMMath.EaseOutCubic;
    public static readonly EaseMethod easeMethodInOutBack = NMMath.EaseInOutBack;
    public static readonly EaseMethod easeMethodOutElastic = NMMath.EaseOutElastic;
}

/// <summary>
/// Math helpers: interpolation, easing, curves, distances and colours.
/// </summary>
public static class NMMath
{
    /// <summary>
    /// From a to b; t is not clamped, so values outside 0..1 run past the ends.
    /// </summary>
    public static float Lerp(float a, float b, float t)
    {
        return a + (b - a) * t;
    }

    /// <summary>
    /// Lerp with the progress eased first; t is not clamped.
    /// </summary>
    public static float Lerp_ease(float a, float b, float t, EaseMethod ease)
    {
        return Lerp(a, b, ease(t));
    }

    /// <summary>
    /// Lerp_ease with t clamped to 0..1, so the result stays between a and b (except for easings
    /// that overshoot).
    /// </summary>
    public static float Lerp_clamp_ease(float a, float b, float t, EaseMethod ease)
    {
        return Lerp(a, b, ease(Mathf.Clamp01(t)));
    }

    /// <summary>
    /// Moves current toward target by at most amount, reaching it exactly.
    /// </summary>
    public static float Merge(float current, float target, float amount)
    {
        if (current < target)
        {
            return Math.Min(current + amount, target);
        }
        return Math.Max(current - amount, target);
    }

    /// <summary>
    /// A smooth hump over 0..1: 0 at 0, 1 at 0.5 and back to 0 at 1, flat at both ends; 0 outside
    /// 0..1.
    /// </summary>
    public static float C_curve(float t)
    {
        if (t <= 0 || t >= 1)
        {
            return 0;
        }
        return 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI * 2);
    }

    public static float EaseInSine(float t)
    {
        return 1 - Mathf.Cos(t * Mathf.PI * 0.5f);
    }

    public static float EaseOutSine(float t)
    {
        return Mathf.Sin(t * Mathf.PI * 0.5f);
    }

    public static float EaseInOutSine(float t)
    {
        return 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
    }

    public static float EaseInCubic(float t)
    {
        return t * t * t;
    }

    public static float EaseOutCubic(float t)
    {
        float u = 1 - t;
        return 1 - u * u * u;
    }

    public static float EaseInQuart(float t)
    {
        return t * t * t * t;
    }

    public static float EaseInQuint(float t)
    {
        return t * t * t * t * t;
    }

    public static float EaseOutQuint(float t)
    {
        float u = 1 - t;
        return 1 - u * u * u * u * u;
    }

    /// <summary>
    /// Pulls back a little before leaving 0 and overshoots a little before settling at 1.
    /// </summary>
    public static float EaseInOutBack(float t)
    {
        const float c = 1.70158f * 1.525f;
        if (t < 0.5f)
        {
            float u = 2 * t;
            return u * u * ((c + 1) * u - c) * 0.5f;
        }
        float v = 2 * t - 2;
        return (v * v * ((c + 1) * v + c) + 2) * 0.5f;
    }

    /// <summary>
    /// Shoots past 1 and settles there in damped swings.
    /// </summary>
    public static float EaseOutElastic(float t)
    {
        if (t <= 0)
        {
            return 0;
        }
        if (t >= 1)
        {
            return 1;
        }
        return (float)Math.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * Mathf.PI * 2 / 3) + 1;
    }

    public static float calcDistance(float x1, float y1, float x2, float y2)
    {
        return (float)Math.Sqrt(calcSquaredDistance(x1, y1, x2, y2));
    }

    public static float calcSquaredDistance(float x1, float y1, float x2, float y2)
    {
        float dx = x2 - x1;
        float dy = y2 - y1;
        return dx * dx + dy * dy;
    }

    public static float DegreesToRadians(float degrees)
    {
        return degrees * Mathf.PI / 180;
    }

    /// <summary>
    /// An opaque colour from 0xRRGGBB.
    /// </summary>
    public static Color GetColorFromHex(int hex)
    {
        return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, 1);
    }
}
