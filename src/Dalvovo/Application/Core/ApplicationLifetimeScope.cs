/*
 * Lifetime scope for the application flow that refuses to configure itself a second time.
 */
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Flow;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.Core
{
    public class ApplicationLifetimeScope : FlowLifetimeScope
    {
        
        protected override void Configure(IContainerBuilder builder)
        {
            // Returning before base.Configure keeps a second call from adding the registrations
            // again.
            if (_initialized)
            {
                Debug.LogWarning($"[{this}] Trying to re-initialize");
                return;
            }
                
            base.Configure(builder);
        }
    }
}
