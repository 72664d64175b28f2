/*
 * Configures the training manager scope once; a Configure call on a scope whose inherited
 * _initialized flag is already set only logs a warning and skips the base registration.
 */
using Dalvovo.Application.Core;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Mvc;
using UnityEngine;
using UnityEngine.SceneManagement;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.TM.Core
{
    public class TrainingManagerLifetimeScope : FlowLifetimeScope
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
