using UnityEngine;

namespace Dalvovo.Application.Managers.Mvc
{
    /// <summary>
    /// Base of every view: Initialize adds its listeners, ShutDown removes them and closes it.
    /// </summary>
    public abstract class View : MonoBehaviour
    {
        public virtual void Initialize()
        {
            AddListeners();
        }

        public abstract void ShutDown();

        protected abstract void AddListeners();

        protected virtual void RemoveListeners()
        {
        }
    }
}
