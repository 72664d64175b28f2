/*
 * Reads the current session and returns it as a SimulatorInfo.
 */
using Dalvovo.Application.Configuration;
using Dalvovo.Application.Managers.Flow;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.Managers.Session
{
    public interface ISessionReader
    {
        public SimulatorInfo ReadSessionInfo();
    }
}
