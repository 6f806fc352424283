using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the example host does: a fresh scene, its own saved-data file, frames at 60 a
/// second, touches in screen pixels of a 640 x 960 screen.
/// </summary>
public static class TestGame
{
    private static List<KeyValuePair<FieldInfo, object>> _initialStatics;

    /// <summary>
    /// Forgets what the last game left in static fields (singletons, stand-in state): each field
    /// gets back the value its type initializer gave it, and static lists and dictionaries are
    /// emptied. PlayerPrefs points at an empty file of this test's own.
    /// </summary>
    public static void Reset()
    {
        string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mmm-test-" + Guid.NewGuid().ToString("N") + ".prefs");
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
        if (_initialStatics == null)
        {
            _initialStatics = new List<KeyValuePair<FieldInfo, object>>();
            foreach (FieldInfo field in StaticFields())
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(field.DeclaringType.TypeHandle);
                _initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
            }
        }
        foreach (KeyValuePair<FieldInfo, object> initial in _initialStatics)
        {
            if (!initial.Key.IsInitOnly)
            {
                initial.Key.SetValue(null, initial.Value);
            }
            (initial.Value as System.Collections.IDictionary)?.Clear();
            if (initial.Value is System.Collections.IList list && !list.IsFixedSize)
            {
                list.Clear();
            }
        }
        Host.Reset();
    }

    // The static fields of the game and the stand-ins, with those of closed generic base types
    // (NoodleSingleton<NoodleSocial>).
    private static IEnumerable<FieldInfo> StaticFields()
    {
        foreach (Assembly assembly in new[] { typeof(PageGame).Assembly, typeof(Futile).Assembly })
        {
            foreach (Type type in assembly.GetTypes())
            {
                for (Type t = type; t != null && !t.ContainsGenericParameters && t.Assembly == assembly; t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral && (t == type || t.IsGenericType))
                        {
                            yield return field;
                        }
                    }
                }
            }
        }
    }

    /// <summary>A new scene, as the example makes it, run until the title screen is idle.</summary>
    public static void Start()
    {
        Reset();
        Play.CreateScene();
        Frames(3f);
    }

    public static void Frames(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60f); i++)
        {
            Host.Frame(1f / 60f);
        }
    }

    public static PageGame page
    {
        get { return Get<Page>(MmmFingersMain.instance, "_currentPage") as PageGame; }
    }

    /// <summary>The page's state machine state: 0 Idle, 1 Opening, 2 Playing, 3 Tutorial, 4 Closing, 5 Sharing.</summary>
    public static int state
    {
        get { return Get<StateMachine>(page, "_stateMachine").state; }
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    /// <summary>Touches down where the node shows on screen.</summary>
    public static void Down(FNode node)
    {
        Vector2 global = node.LocalToGlobal(new Vector2(0f, 0f));
        Host.TouchDown(global.x + Futile.screen.halfWidth, global.y + Futile.screen.halfHeight);
    }

    /// <summary>A tap on the node: down for a few frames, then up.</summary>
    public static void Tap(FNode node)
    {
        Down(node);
        Frames(0.1f);
        Host.TouchUp();
        Frames(0.1f);
    }

    /// <summary>What the stages show, as the example's screen command prints it.</summary>
    public static string screen
    {
        get { return Futile.DescribeStages(); }
    }

    /// <summary>The app closes and starts again with the same saved data.</summary>
    public static void Restart()
    {
        string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
        PlayerPrefs.Save();
        Reset();
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
        Play.CreateScene();
        Frames(3f);
    }

    /// <summary>What the action writes to the log (Debug.Log and the stand-ins' log lines).</summary>
    public static string Log(Action action)
    {
        System.IO.TextWriter console = Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
