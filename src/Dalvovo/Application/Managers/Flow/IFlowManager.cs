/*
 * Exposes the current workflow state with a change event, the object resolver of the current
 * scope, and a call that returns to the previous scope.
 */
using Cysharp.Threading.Tasks;
using Dalvovo.Application.Configuration;
using System;
using UnityEngine;
using VContainer;
using VContainer.Unity;
using Dalvovo.Application.Core;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.Managers.Flow
{
    public interface IFlowManager
    {
        IObjectResolver CurrentIObjectResolver { get; }

        event Action<WorkflowState> OnWorkflowStateChanged;
        WorkflowState CurrentState { get; }
        public void UpdateToPreviousScope();
    }
}
