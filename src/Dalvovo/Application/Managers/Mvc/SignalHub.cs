using System;
using System.Collections.Generic;

namespace Dalvovo.Application.Managers.Mvc
{
    /// <summary>
    /// The signals shared by the views, one instance per signal type. An installer adds its
    /// signals before its views use them and removes them when it is destroyed; getting a signal
    /// that is not there fails.
    /// </summary>
    public static class SignalHub
    {
        private static readonly Dictionary<Type, object> _signals = new Dictionary<Type, object>();

        public static void AddSignal<T>() where T : new()
        {
            if (!_signals.ContainsKey(typeof(T)))
                _signals[typeof(T)] = new T();
        }

        public static T GetSignal<T>()
        {
            if (_signals.TryGetValue(typeof(T), out var signal))
                return (T)signal;

            throw new InvalidOperationException($"Signal {typeof(T).Name} has not been added");
        }

        public static void RemoveSignal<T>()
        {
            _signals.Remove(typeof(T));
        }
    }
}
