/*
 * Screen model for the PS status screen that also acts as an orchestrator hook. Initialize loads
 * the status screen and then reports itself ready. Shutdown dispatches the reset-screen signal
 * through SignalHub.
 */
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Mvc;
using IHook = Dalvovo.Application.Core.Orchestrator.IHook;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.PS.Core;
using Dalvovo.Application.Services.GUI;
using VContainer;

namespace Dalvovo.Application.PS.Mvc
{
    public class PSModel : ScreenModel, IPSModel, IHook
    {
        private const ScreenEnum _START_SCREEN = ScreenEnum.PSStatus;
        /// <summary>
        /// Uses the runtime type name, so a subclass reports its own name.
        /// </summary>
        public string HookName => GetType().Name;
        
        public event HookReady OnReady;
        public event HookFailed OnFailed;
        
        public PSModel(IObjectResolver resolver, IFlowManager flowManager, ScreenViewDatabase screenViewDatabase) : base(resolver, flowManager, screenViewDatabase)
        {
        }

        public override void Initialize()
        {
            LoadScreen(ScreenEnum.PSStatus);
            // Readiness is raised after LoadScreen returns; with no subscribers, nothing is
            // signalled.
            OnReady?.Invoke(this);
        }
        
        public void Shutdown()
        {
            SignalHub.GetSignal<PSResetScreenSignal>().Dispatch();
        }
    }
}
