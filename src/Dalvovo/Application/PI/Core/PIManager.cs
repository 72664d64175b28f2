/*
 * Keeps the PI station's current mode and its info. Initialize, from VContainer's IInitializable,
 * creates a new PIInfo, so Info stays null until it runs, and each later call replaces it.
 * ConfigureMode does not depend on Initialize and only overwrites and logs the mode.
 */
using Dalvovo.Application.Configuration;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Product;
using VContainer;
using Dalvovo.Application.Services;
using Dalvovo.Application.Managers;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PI.Replay.Core;
using UnityEngine;

namespace Dalvovo.Application.PI.Core
{
    public enum PIMode {NONE,MENU,INSTRUCTOR,TM,REPLAY,SIMULATION }


    public interface IPIManager : VContainer.Unity.IInitializable
    {
        PIInfo Info { get; }
        PIMode Mode { get; }
        public void ConfigureMode(PIMode mode);
    }

    /// <summary>
    /// Keeps the mode the PI station runs in; NONE until a mode is configured.
    /// </summary>
    public class PIManager : IPIManager
    {
        public PIInfo Info { get; private set; }
        public PIMode Mode { get; private set; } = PIMode.NONE;

        public void Initialize()
        {
            Info = new PIInfo();
        }

        /// <summary>
        /// Accepts NONE as well, which returns the station to its unconfigured mode.
        /// </summary>
        public void ConfigureMode(PIMode mode)
        {
            Mode = mode;
            Debug.Log($"[{nameof(PIManager)}] Mode {mode}");
        }
    }
}
