/*
 * Declares a session timer that VContainer can initialize, with events for changes in elapsed time
 * and for the end of the session.
 */
using Cysharp.Threading.Tasks;
using Dalvovo.Application.Configuration;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Services;
using System;
using VContainer;

namespace Dalvovo.Application.Managers.Session
{
    public interface ISessionTimeManager : VContainer.Unity.IInitializable
    {
        public event Action OnSessionEnded;
        public event Action<float> OnElapsedTimeChanged;
    }
}
