using System;
using System.Collections.Generic;

namespace Dalvovo.Application.Managers.Mvc
{
    /// <summary>
    /// A list of listeners called in the order they were added. A dispatch calls the listeners
    /// present when it starts that are still present when their turn comes, so listeners may
    /// remove themselves or add others while it runs.
    /// </summary>
    public abstract class BaseSignal<TListener> where TListener : Delegate
    {
        private readonly List<TListener> _listeners = new List<TListener>();

        public void AddListener(TListener listener)
        {
            _listeners.Add(listener);
        }

        public void RemoveListener(TListener listener)
        {
            _listeners.Remove(listener);
        }

        protected void Dispatch(Action<TListener> call)
        {
            foreach (var listener in _listeners.ToArray())
            {
                if (_listeners.Contains(listener))
                    call(listener);
            }
        }
    }

    public class Signal : BaseSignal<Action>
    {
        public void Dispatch() => Dispatch(listener => listener());
    }

    public class Signal<T1> : BaseSignal<Action<T1>>
    {
        public void Dispatch(T1 arg1) => Dispatch(listener => listener(arg1));
    }

    public class Signal<T1, T2> : BaseSignal<Action<T1, T2>>
    {
        public void Dispatch(T1 arg1, T2 arg2) => Dispatch(listener => listener(arg1, arg2));
    }

    public class Signal<T1, T2, T3> : BaseSignal<Action<T1, T2, T3>>
    {
        public void Dispatch(T1 arg1, T2 arg2, T3 arg3) => Dispatch(listener => listener(arg1, arg2, arg3));
    }

    public class Signal<T1, T2, T3, T4> : BaseSignal<Action<T1, T2, T3, T4>>
    {
        public void Dispatch(T1 arg1, T2 arg2, T3 arg3, T4 arg4) => Dispatch(listener => listener(arg1, arg2, arg3, arg4));
    }
}
