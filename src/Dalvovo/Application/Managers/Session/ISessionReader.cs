using IHostApp;
using Dalvovo.Application.Configuration;
using Dalvovo.Application.Configuration.Settings.Launcher;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Architecture.Configuration;
using Dalvovo.Infrastructure.DataUtils;
using Dalvovo.SMKerberusSRA.Singleton;
using Dalvovo.Simulation.Engine.Trace.Logger;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.Managers.Session
{
    /// <summary>
    /// Reads the session description the simulator was started with.
    /// </summary>
    public interface ISessionReader
    {
        public SimulatorInfo ReadSessionInfo();
    }
}
