// Stand-in for UniTask (Cysharp.Threading.Tasks): a thin layer over Task on the player loop's
// main-thread context. Delay counts simulated time; Yield/NextFrame wait for the next frame,
// WaitForFixedUpdate for the next fixed step, WaitUntil polls each frame.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        internal readonly Task Task;
        internal UniTask(Task task) { Task = task; }

        /// <summary>
        /// A default UniTask, whose Task is null, awaits as already completed, as in UniTask.
        /// Because it awaits a Task, the same UniTask can be awaited more than once here, whereas
        /// UniTask throws when an async method's result is awaited a second time.
        /// </summary>
        public TaskAwaiter GetAwaiter() => (Task ?? System.Threading.Tasks.Task.CompletedTask).GetAwaiter();
        public Task AsTask() => Task ?? System.Threading.Tasks.Task.CompletedTask;

        public void Forget() => Observe(Task);

        internal static void Observe(Task task)
        {
            task?.ContinueWith(t => Debug.LogException(t.Exception.InnerException ?? t.Exception),
                TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
        }

        private static UniTask OnLoop(List<Action> loop, Func<bool> done)
        {
            var source = new TaskCompletionSource<bool>();
            Action check = null;
            check = () =>
            {
                bool finished;
                try { finished = done(); }
                catch (Exception e) { loop.Remove(check); source.TrySetException(e); return; }
                if (!finished) return;
                loop.Remove(check);
                source.TrySetResult(true);
            };
            loop.Add(check);
            return new UniTask(source.Task);
        }

        private static UniTask NextFrameStart()
        {
            var source = new TaskCompletionSource<bool>();
            EngineLoop.Post(() => source.TrySetResult(true));
            return new UniTask(source.Task);
        }

        public static UniTask Yield() => NextFrameStart();
        public static UniTask NextFrame() => NextFrameStart();
        public static UniTask WaitForFixedUpdate() => OnLoop(EngineLoop.FixedUpdate, () => true);
        public static UniTask WaitUntil(Func<bool> predicate) => OnLoop(EngineLoop.Update, predicate);

        public static UniTask Delay(TimeSpan delay)
        {
            float until = Time.time + (float)delay.TotalSeconds;
            return OnLoop(EngineLoop.Update, () => Time.time >= until);
        }

        /// <summary>
        /// This takes plain Tasks, not UniTasks, so callers pass the result of AsTask(). UniTask's
        /// own WhenAll takes UniTasks.
        /// </summary>
        public static UniTask WhenAll(IEnumerable<Task> tasks) => new UniTask(System.Threading.Tasks.Task.WhenAll(tasks));

        public static SwitchToThreadPoolAwaitable SwitchToThreadPool() => default;
        public static SwitchToMainThreadAwaitable SwitchToMainThread() => default;
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Task<T> Task;
        internal UniTask(Task<T> task) { Task = task; }
        /// <summary>
        /// A default UniTask&lt;T&gt; has a null Task, so awaiting it throws NullReferenceException
        /// here. In UniTask, it completes with default(T).
        /// </summary>
        public TaskAwaiter<T> GetAwaiter() => Task.GetAwaiter();
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        internal readonly Task Task;
        internal UniTaskVoid(Task task) { Task = task; }
        /// <summary>
        /// An exception in an async UniTaskVoid method is logged here only after Forget attaches
        /// the observer. In UniTask, Forget does nothing and the method builder reports the
        /// exception to UniTaskScheduler as soon as it is thrown.
        /// </summary>
        public void Forget() => UniTask.Observe(Task);
    }

    public readonly struct SwitchToThreadPoolAwaitable
    {
        public Awaiter GetAwaiter() => default;

        public readonly struct Awaiter : INotifyCompletion
        {
            public bool IsCompleted => false;
            public void GetResult() { }
            public void OnCompleted(Action continuation) => ThreadPool.QueueUserWorkItem(_ => continuation());
        }
    }

    public readonly struct SwitchToMainThreadAwaitable
    {
        public Awaiter GetAwaiter() => default;

        public readonly struct Awaiter : INotifyCompletion
        {
            public bool IsCompleted => EngineLoop.IsMainThread;
            public void GetResult() { }
            public void OnCompleted(Action continuation) => EngineLoop.Post(continuation);
        }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder _builder;
        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { _builder = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult() => _builder.SetResult();
        public void SetException(Exception exception) => _builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> _builder;
        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { _builder = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult(T result) => _builder.SetResult(result);
        public void SetException(Exception exception) => _builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        private AsyncTaskMethodBuilder _builder;
        public static AsyncUniTaskVoidMethodBuilder Create() => new AsyncUniTaskVoidMethodBuilder { _builder = AsyncTaskMethodBuilder.Create() };
        public UniTaskVoid Task => new UniTaskVoid(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult() => _builder.SetResult();
        public void SetException(Exception exception) => _builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
