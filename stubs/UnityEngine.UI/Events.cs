// Stand-in for UnityEngine.Events (Unity engine): UnityAction and UnityEvent with runtime
// listeners. Not [Serializable] on purpose: Instantiate gives a clone fresh events and never
// copies the listeners added at run time (see SerializedCopy).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        protected void AddCall(Delegate call) => _listeners.Add(call);

        /// <summary>Removes every registration of the same method on the same target.</summary>
        protected void RemoveCall(Delegate call) => _listeners.RemoveAll(d => d.Equals(call));

        /// <summary>The listeners as they are when the invoke starts; changes made by a
        /// listener count from the next invoke.</summary>
        protected Delegate[] Calls => _listeners.ToArray();

        public void RemoveAllListeners() => _listeners.Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            foreach (UnityAction call in Calls) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls) call(arg0);
        }
    }
}
