using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.Managers.Session
{
    /// <summary>
    /// Host runs the session and Client joins one; Default is the non-networked setup.
    /// </summary>
    public enum SimulatorMode { Host, Client, Default }

    public interface ISessionManager
    {
        SimulatorInfo SimulatorInfo { get; }
        NetSimulatorInfo NetSimulatorInfo { get; }
        public SimulatorMode SimulatorMode { get;}
        string SimExercisePath { get; }

        /// <summary>
        /// Must run before the Send methods, since it sets the mode and the session they report on.
        /// </summary>
        public void Initialize(SimulatorMode mode, Dalvovo.Application.PI.Instructor.Services.SessionInfo session);
        public void SendExerciseConfig();
        /// <summary>
        /// The begin and end times are passed as strings, already formatted by the caller.
        /// </summary>
        public void SendSessionBegin(string beginTime);
        public void SendSessionEnd(string endTime);
    }
}
