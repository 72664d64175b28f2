using Dalvovo.Application.Managers.Flow;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.TM.Core
{
    /// <summary>
    /// The scope of the exercise editor, opened from the training manager's setup screen as a
    /// child of the training manager scope.
    /// </summary>
    public class TrainingManagerEditorLifetimeScope : FlowLifetimeScope
    {
        protected override void Configure(IContainerBuilder builder)
        {
            // A second Configure on an initialized scope would register everything again.
            if (_initialized)
            {
                Debug.LogWarning($"[{this}] Trying to re-initialize");
                return;
            }

            base.Configure(builder);
        }
    }
}
