/*
 * Container registrations for the PS screen: PSModel and PSController as singletons. The
 * reset-screen signal is added to SignalHub during Install and removed again when OnDestroy runs.
 */
using Dalvovo.Application.Managers.Mvc;
using VContainer;
using VContainer.Unity;
using Dalvovo.Application.PS.Core;
using UnityEngine;

namespace Dalvovo.Application.PS.Mvc
{
    public class PSMvcInstaller : InstallerComponent
    {
        public override void Install(IContainerBuilder builder)
        {
            // AsImplementedInterfaces together with AsSelf makes IPSModel, IHook and PSModel all
            // resolve to one shared instance.
            builder.Register<PSModel>(Lifetime.Singleton).AsImplementedInterfaces().AsSelf();
            builder.Register<PSController>(Lifetime.Singleton).AsSelf();
            
            // The signal must exist in SignalHub before PSModel.Shutdown fetches it.
            AddSignals();
        }

        private void AddSignals()
        {
            SignalHub.AddSignal<PSResetScreenSignal>();
        }
        
        public void OnDestroy()
        {
            RemoveSignals();
        }

        private void RemoveSignals()
        {
            SignalHub.RemoveSignal<PSResetScreenSignal>();
        }
    }
}
