// Stand-in for UnityEngine.Behaviour, MonoBehaviour, ScriptableObject and coroutines (Unity
// engine). Message methods (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
// OnDisable, OnDestroy) are found by name, public or not, and run in Unity's order by the
// player loop (EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour behaviour && gameObject != null && gameObject.activeInHierarchy)
                {
                    if (value) behaviour.OnBecameActive();
                    else behaviour.RunOnDisable();
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        private sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
        }

        private static readonly Dictionary<Type, Messages> _messages = new Dictionary<Type, Messages>();
        internal bool _awoken, _enabledCalled, _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        private Messages Message
        {
            get
            {
                var type = GetType();
                if (_messages.TryGetValue(type, out var m)) return m;
                MethodInfo Find(string name)
                {
                    for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        var method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                        if (method != null) return method;
                    }
                    return null;
                }
                m = new Messages
                {
                    Awake = Find("Awake"), OnEnable = Find("OnEnable"), Start = Find("Start"),
                    FixedUpdate = Find("FixedUpdate"), Update = Find("Update"), LateUpdate = Find("LateUpdate"),
                    OnDisable = Find("OnDisable"), OnDestroy = Find("OnDestroy"), OnApplicationQuit = Find("OnApplicationQuit"),
                };
                _messages[type] = m;
                return m;
            }
        }

        private void Send(MethodInfo method)
        {
            if (method == null) return;
            try
            {
                var result = method.Invoke(this, null);
                if (result is IEnumerator routine && method.Name == "Start") StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal void OnBecameActive()
        {
            if (_destroyed) return;
            if (!_awoken)
            {
                _awoken = true;
                EngineLoop.Behaviours.Add(this);
                Send(Message.Awake);
            }
            if (enabled && !_enabledCalled && gameObject.activeInHierarchy && !_destroyed)
            {
                _enabledCalled = true;
                Send(Message.OnEnable);
                if (!_started) EngineLoop.StartQueue.Add(this);
            }
        }

        internal void OnBecameInactive() => RunOnDisable();

        internal void RunOnDisable()
        {
            // This runs for enabled = false as well, so in this stub disabling a script stops its
            // coroutines; in Unity only deactivating the GameObject stops them, while disabling
            // the component leaves them running.
            StopAllCoroutines();
            if (!_enabledCalled) return;
            _enabledCalled = false;
            Send(Message.OnDisable);
        }

        internal void RunOnDestroy()
        {
            if (!_awoken || _destroyed) return;
            _destroyed = true;
            EngineLoop.Behaviours.Remove(this);
            Send(Message.OnDestroy);
        }

        internal void RunStart()
        {
            if (_started || !isActiveAndEnabled) return;
            _started = true;
            Send(Message.Start);
        }

        internal bool Ready => _started && !_destroyed && isActiveAndEnabled;
        internal void RunFixedUpdate() { if (Ready) Send(Message.FixedUpdate); }
        internal void RunUpdate() { if (Ready) Send(Message.Update); }
        internal void RunLateUpdate() { if (Ready) Send(Message.LateUpdate); }
        internal void RunApplicationQuit() { if (!_destroyed && _awoken) Send(Message.OnApplicationQuit); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This stub throws ArgumentNullException, while Unity throws NullReferenceException.
            // It also starts the coroutine on an inactive object, where Unity logs an error and
            // starts nothing.
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            var coroutine = new Coroutine(this, routine);
            _coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in _coroutines.ToArray()) c.Stop();
            _coroutines.Clear();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = string.Empty;
            // Reflection with NonPublic does not find a private Awake or OnEnable declared on a
            // base class, which Unity does call. An exception thrown inside them reaches the
            // caller wrapped in TargetInvocationException, where Unity would log it.
            type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(so, null);
            type.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(so, null);
            return so;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A running coroutine: a stack of enumerators advanced by the player loop.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wake { Update, Fixed, EndOfFrame }

        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingOn;
        internal bool Done;
        internal int SteppedFrame = -1;
        internal Wake WakeAt = Wake.Update;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
            EngineLoop.Coroutines.Add(this);
        }

        internal void Stop()
        {
            Done = true;
            EngineLoop.Coroutines.Remove(this);
        }

        private bool StillWaiting()
        {
            switch (_waitingOn)
            {
                case WaitForSeconds w when Time.time < _resumeAt: return true;
                case Coroutine c when !c.Done: return true;
                case AsyncOperation op when !op.isDone: return true;
                default: return false;
            }
        }

        private float _resumeAt;

        /// <summary>Advances the coroutine if what it waits for is over.</summary>
        internal void Step()
        {
            if (Done || StillWaiting()) return;
            SteppedFrame = Time.frameCount;
            _waitingOn = null;
            WakeAt = Wake.Update;
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); _owner._coroutines.Remove(this); return; }
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                var current = top.Current;
                switch (current)
                {
                    case null: return;
                    case WaitForSeconds w: _waitingOn = w; _resumeAt = Time.time + w.Seconds; return;
                    case WaitForFixedUpdate _: WakeAt = Wake.Fixed; return;
                    case WaitForEndOfFrame _: WakeAt = Wake.EndOfFrame; return;
                    case Coroutine c: _waitingOn = c; return;
                    case AsyncOperation op: _waitingOn = op; return;
                    case IEnumerator nested: _stack.Push(nested); continue;
                    default: return;
                }
            }
            Stop();
            _owner._coroutines.Remove(this);
        }
    }
}
