/*
 * Configures a flow lifetime scope's container through the base class and keeps the scope alive
 * across scene loads. Once the inherited _initialized flag is set, a further call only logs a
 * warning.
 */
using Dalvovo.Application.Managers.Flow;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Core
{
    public class PSLifetimeScope : FlowLifetimeScope
    {
        protected override void Configure(IContainerBuilder builder)
        {
            if (_initialized)
            {
                Debug.LogWarning($"[{this}] Trying to re-initialize");
                return;
            }

            base.Configure(builder);
            DontDestroyOnLoad(this);
        }
    }
}
