// Stands in for the GoKit tween library (Go, Tween, TweenConfig, EaseType, in its older naming),
// written from the game's calls: named float properties or fields of a target are tweened frame by
// frame on Futile's update.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum EaseType
{
    /// <summary>
    /// Only Linear and BackIn exist here, whereas GoKit's EaseType offers many more curves.
    /// </summary>
    Linear,
    BackIn
}

/// <summary>
/// Only floatProp is offered here, whereas GoKit's TweenConfig also tweens other kinds of values,
/// such as vector3Prop and colorProp.
/// </summary>
public class TweenConfig
{
    internal class FloatProperty
    {
        public string name;
        public float value;
        public bool isRelative;
    }

    internal List<FloatProperty> properties = new List<FloatProperty>();
    internal float delay;
    internal EaseType easeType = EaseType.Linear;
    internal Action<Tween> onCompleteHandler;

    /// <summary>Tweens the property from its value when the tween starts to endValue (or by it, if relative).</summary>
    public TweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        properties.Add(new FloatProperty { name = propertyName, value = endValue, isRelative = isRelative });
        return this;
    }

    public TweenConfig setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public TweenConfig setEaseType(EaseType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public TweenConfig onComplete(Action<Tween> onComplete)
    {
        onCompleteHandler += onComplete;
        return this;
    }
}

public class Tween
{
    private TweenConfig _config;
    private float _elapsed;
    private Action<float>[] _setters;

    public Tween(object target, float duration, TweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        _config = config;
    }

    public object target { get; private set; }
    public float duration { get; private set; }
    public bool isComplete { get; private set; }

    /// <summary>Advances by deltaTime; the start values are read when the delay has passed.</summary>
    internal void Update(float deltaTime)
    {
        _elapsed += deltaTime;
        if (_elapsed < _config.delay)
        {
            return;
        }
        if (_setters == null)
        {
            _setters = _config.properties.ConvertAll(Setter).ToArray();
        }
        float t = duration > 0f ? Math.Min(1f, (_elapsed - _config.delay) / duration) : 1f;
        float eased = Ease(_config.easeType, t);
        foreach (Action<float> setter in _setters)
        {
            setter(eased);
        }
        if (t >= 1f)
        {
            isComplete = true;
            if (_config.onCompleteHandler != null)
            {
                _config.onCompleteHandler(this);
            }
        }
    }

    private Action<float> Setter(TweenConfig.FloatProperty property)
    {
        const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        PropertyInfo info = target.GetType().GetProperty(property.name, flags);
        FieldInfo field = info == null ? target.GetType().GetField(property.name, flags) : null;
        if (info == null && field == null)
        {
            throw new ArgumentException("Go: " + target.GetType().Name + " has no property " + property.name);
        }
        float start = Convert.ToSingle(info != null ? info.GetValue(target) : field.GetValue(target));
        float end = property.isRelative ? start + property.value : property.value;
        return eased =>
        {
            float value = start + (end - start) * eased;
            if (info != null)
            {
                info.SetValue(target, value);
            }
            else
            {
                field.SetValue(target, value);
            }
        };
    }

    /// <summary>BackIn pulls back below 0 before going to 1 (overshoot constant 1.70158).</summary>
    public static float Ease(EaseType easeType, float t)
    {
        switch (easeType)
        {
            case EaseType.BackIn:
                const float s = 1.70158f;
                return t * t * ((s + 1f) * t - s);
            default:
                return t;
        }
    }
}

/// <summary>Runs the tweens, each frame of Futile's SignalUpdate with Time.deltaTime.</summary>
public static class Go
{
    private static List<Tween> _tweens = new List<Tween>();
    private static Futile _futile;

    /// <summary>
    /// Tweens here are stepped by Futile's SignalUpdate, and when Futile.instance changes the
    /// handler is registered on the new instance and pending tweens are dropped; GoKit instead
    /// steps its tweens from its own Go MonoBehaviour.
    /// </summary>
    public static Tween to(object target, float duration, TweenConfig config)
    {
        if (_futile != Futile.instance)
        {
            _tweens.Clear();
            _futile = Futile.instance;
            _futile.SignalUpdate += Update;
        }
        Tween tween = new Tween(target, duration, config);
        _tweens.Add(tween);
        return tween;
    }

    private static void Update()
    {
        foreach (Tween tween in _tweens.ToArray())
        {
            tween.Update(Time.deltaTime);
        }
        _tweens.RemoveAll(tween => tween.isComplete);
    }
}
