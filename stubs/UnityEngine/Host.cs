// Stands in for the Unity player's frame loop: what Unity itself does around the scripts (creating
// nothing, but calling their messages, feeding Time, Input and Screen). The example and the tests
// both drive the game through it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Set by Application.Quit(); the host stops running frames.</summary>
        public static bool quitRequested;

        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        // Began and Ended wait here so that a quick down and up still shows both phases.
        static readonly Queue<TouchPhase> _pendingPhases = new Queue<TouchPhase>();
        static Vector2 _fingerPosition;
        static Vector2 _reportedPosition;
        static bool _touching;
        static bool _backPressed;

        /// <summary>
        /// Forgets every behaviour, the input, the time, the quit flag and the vibration count, and
        /// drops PlayerPrefs' loaded values (they load again from the file on next use). The screen
        /// size stays.
        /// </summary>
        public static void Reset()
        {
            _behaviours.Clear();
            _pendingPhases.Clear();
            _touching = false;
            _backPressed = false;
            Input.current = new Touch[0];
            Input.backDown = false;
            Time.deltaTime = 0f;
            Time.time = 0f;
            Time.timeSinceLevelLoad = 0f;
            quitRequested = false;
            Handheld.vibrateCount = 0;
            PlayerPrefs.Drop();
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>One finger (fingerId 0) goes down at (x, y) in screen pixels, origin bottom left.</summary>
        public static void TouchDown(float x, float y)
        {
            _fingerPosition = new Vector2(x, y);
            _pendingPhases.Enqueue(TouchPhase.Began);
        }

        public static void TouchMove(float x, float y)
        {
            _fingerPosition = new Vector2(x, y);
        }

        public static void TouchUp()
        {
            _pendingPhases.Enqueue(TouchPhase.Ended);
        }

        /// <summary>The back key reads as down (Input.GetKeyDown(KeyCode.Escape)) in the next frame only.</summary>
        public static void PressBack()
        {
            _backPressed = true;
        }

        /// <summary>
        /// One frame: time and input first, then Start on the behaviours that have not started, then
        /// Update on every started one, in the order they were added. Behaviours added during
        /// Update start in the next frame.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.timeSinceLevelLoad += deltaTime;

            Input.backDown = _backPressed;
            _backPressed = false;
            Input.current = new Touch[0];
            if (_pendingPhases.Count > 0 || _touching)
            {
                TouchPhase phase = _pendingPhases.Count > 0 ? _pendingPhases.Dequeue()
                    : _fingerPosition != _reportedPosition ? TouchPhase.Moved : TouchPhase.Stationary;
                Vector2 delta = phase == TouchPhase.Began ? Vector2.zero : _fingerPosition - _reportedPosition;
                Input.current = new[] { new Touch { fingerId = 0, position = _fingerPosition, deltaPosition = delta, phase = phase } };
                _reportedPosition = _fingerPosition;
                _touching = phase != TouchPhase.Ended;
            }

            for (int i = 0; i < _behaviours.Count; i++)
            {
                MonoBehaviour behaviour = _behaviours[i];
                if (IsLive(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            for (int i = 0; i < _behaviours.Count; i++)
            {
                if (IsLive(_behaviours[i]) && _behaviours[i].started)
                {
                    Call(_behaviours[i], "Update");
                }
            }
        }

        /// <summary>Calls OnApplicationPause(paused) on every behaviour that has it.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (IsLive(behaviour))
                {
                    Call(behaviour, "OnApplicationPause", paused);
                }
            }
        }

        internal static void Add(MonoBehaviour behaviour)
        {
            _behaviours.Add(behaviour);
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled)
            {
                Call(behaviour, "OnEnable");
            }
        }

        internal static void WakeAll(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (behaviour.gameObject == gameObject)
                {
                    Wake(behaviour);
                }
            }
        }

        static bool IsLive(MonoBehaviour behaviour)
        {
            return behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeSelf;
        }

        /// <summary>
        /// Calls the message declared on the behaviour's type or the nearest base type that has it,
        /// public or not; nothing when none has it. Exceptions pass through unwrapped.
        /// </summary>
        static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            Type[] parameters = args.Length == 0 ? Type.EmptyTypes : new[] { typeof(bool) };
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = behaviour.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, flags, null, parameters, null);
                if (method != null)
                {
                    method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
                    return;
                }
            }
        }
    }
}
