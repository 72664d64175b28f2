using Cysharp.Threading.Tasks;
using Dalvovo.Application.Configuration;
using Dalvovo.Infrastructure.EntityFramework;
using System;
using UnityEngine;
using VContainer;
using VContainer.Unity;
using Dalvovo.Application.Managers.Api.Protocol;
using Dalvovo.Application.Configuration.Settings.Launcher;
using Dalvovo.Application.Configuration.Settings.PI;
using Dalvovo.Application.Configuration.Settings.Simulation;
using Dalvovo.Application.Core;
using Dalvovo.Application.PI.Services;
using Dalvovo.Application.Services;
using Dalvovo.Architecture.Configuration;
using Dalvovo.Domain.Elements.Sites;
using Dalvovo.Director.Core.Presentation.FacialExpressionPlayer.Core;
using Dalvovo.Infrastructure.EngineServices.ApiCommunication.Exceptions;
using Dalvovo.Infrastructure.EngineServices.Filesystem;
using Dalvovo.Infrastructure.EngineServices.Utilities.MessageQueue;

namespace Dalvovo.Application.Managers.Flow
{
    /// <summary>
    /// The resolver changes with the active scope, so resolve through it each time instead of
    /// keeping it.
    /// </summary>
    public interface IFlowManager
    {
        IObjectResolver CurrentIObjectResolver { get; }

        event Action<WorkflowState> OnWorkflowStateChanged;
        WorkflowState CurrentState { get; }
        /// <summary>
        /// Returns to the scope that was active before the current one.
        /// </summary>
        public void UpdateToPreviousScope();
    }
}
