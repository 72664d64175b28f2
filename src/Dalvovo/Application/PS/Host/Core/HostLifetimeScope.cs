/*
 * Configures the host's flow scope through the base class, but once _initialized is set a further
 * Configure only logs a warning and registers nothing.
 */
using Dalvovo.Application.Managers.Flow;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Host.Core
{
    public class HostLifetimeScope : FlowLifetimeScope
    {
        protected override void Configure(IContainerBuilder builder)
        {
            if (_initialized)
            {
                Debug.LogWarning($"[{this}] Trying to re-initialize");
                return;
            }

            base.Configure(builder);
        }
    }
}
