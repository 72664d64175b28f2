// Stand-in for Unity's player loop (Unity engine). This is the stand-in's own entry point:
// the start (player) and the tests call Boot, then RunFrame once a frame. A frame runs,
// in order: posted continuations (the main-thread SynchronizationContext), Start of new
// scripts and startables, fixed steps, updates, coroutines, late updates, end-of-frame
// coroutines and the destroys scheduled with Object.Destroy. Time is simulated.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => _posted.Enqueue(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread.ManagedThreadId == _mainThread) { d(state); return; }
                using var done = new ManualResetEventSlim();
                _posted.Enqueue(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        private static readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();
        private static readonly MainThreadContext _context = new MainThreadContext();
        private static int _mainThread;
        private static readonly List<(Object target, float at)> _destroys = new List<(Object, float)>();

        internal static readonly Stopwatch Clock = Stopwatch.StartNew();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> StartQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        /// <summary>Player-loop systems added by libraries (VContainer's entry points, UniTask).</summary>
        public static readonly List<Action> Startup = new List<Action>();
        public static readonly List<Action> FixedUpdate = new List<Action>();
        public static readonly List<Action> Update = new List<Action>();
        public static readonly List<Action> LateUpdate = new List<Action>();

        public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == _mainThread;

        /// <summary>Clears the world and opens the first build scene of dataPath.</summary>
        public static void Boot(string dataPath)
        {
            foreach (var scene in SceneManager.LiveScenes.ToList())
            foreach (var root in scene.roots.ToList())
                root.DestroyNow();
            while (_posted.TryDequeue(out _)) { }
            _destroys.Clear();
            Behaviours.Clear();
            StartQueue.Clear();
            Coroutines.Clear();
            Startup.Clear(); FixedUpdate.Clear(); Update.Clear(); LateUpdate.Clear();
            AssetFiles.Clear();
            Application.dataPath = System.IO.Path.GetFullPath(dataPath);
            Application.QuitRequested = false;
            Time.time = 0f; Time.fixedTime = 0f; Time.frameCount = 0;
            Input.Held.Clear();
            InstallContext();
            SceneManager.Reset();
        }

        /// <summary>Makes the calling thread the main thread, with its SynchronizationContext.</summary>
        public static void InstallContext()
        {
            _mainThread = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        public static void Post(Action action) => _posted.Enqueue(action);

        internal static void ScheduleDestroy(Object target, float delay)
            => _destroys.Add((target, delay <= 0f ? -1f : Time.time + delay));

        private static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static void RunFrame()
        {
            if (SynchronizationContext.Current != _context) InstallContext();
            int count = _posted.Count;
            for (int i = 0; i < count && _posted.TryDequeue(out var action); i++) Run(action);

            Time.frameCount++;
            Time.time += Time.deltaTime;

            var startups = Startup.ToList();
            Startup.RemoveRange(0, startups.Count);
            foreach (var action in startups) Run(action);
            while (StartQueue.Count > 0)
            {
                var batch = StartQueue.ToList();
                StartQueue.Clear();
                foreach (var b in batch) b.RunStart();
            }

            // There is exactly one fixed step per frame, so fixedTime grows by fixedDeltaTime each
            // frame whatever deltaTime is. With 0.02 and 0.01 it runs at half the speed of time,
            // while Unity runs as many fixed steps, possibly zero, as elapsed time requires.
            Time.fixedTime += Time.fixedDeltaTime;
            // Time.time and Time.deltaTime keep their frame values during fixed steps. In Unity,
            // inside FixedUpdate they return fixedTime and fixedDeltaTime.
            foreach (var b in Behaviours.ToList()) b.RunFixedUpdate();
            foreach (var action in FixedUpdate.ToList()) Run(action);
            StepCoroutines(Coroutine.Wake.Fixed);

            foreach (var b in Behaviours.ToList()) b.RunUpdate();
            foreach (var action in Update.ToList()) Run(action);
            StepCoroutines(Coroutine.Wake.Update);

            foreach (var b in Behaviours.ToList()) b.RunLateUpdate();
            foreach (var action in LateUpdate.ToList()) Run(action);

            StepCoroutines(Coroutine.Wake.EndOfFrame);
            var due = _destroys.Where(d => d.at < 0f || d.at <= Time.time).ToList();
            foreach (var d in due)
            {
                _destroys.Remove(d);
                if (d.target) d.target.DestroyNow();
            }
        }

        private static void StepCoroutines(Coroutine.Wake phase)
        {
            foreach (var c in Coroutines.ToList())
                if (!c.Done && c.WakeAt == phase && c.SteppedFrame != Time.frameCount) c.Step();
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) RunFrame();
        }
    }
}
