/*
 * Registers the navigation controller and model as container singletons and creates the three
 * navigation signals in the SignalHub. The signals are removed again when this component is
 * destroyed.
 */
using Dalvovo.Application.Managers.Mvc;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.Services.GUI.Mvc
{
    public class NavigationInstaller : InstallerComponent
    {
        public override void Install(IContainerBuilder builder)
        {
            builder.Register<NavigationController>(Lifetime.Singleton);
            // NavigationModel's constructor takes a ScreenViewDatabase, which must be resolvable
            // from the container.
            builder.Register<NavigationModel>(Lifetime.Singleton);
            // Views call GetSignal for these signals during their own setup, so they are added
            // here at install time.
            AddSignals();
        }

        private void AddSignals()
        {
            SignalHub.AddSignal<SwapScreenViewSignal>();
            SignalHub.AddSignal<GoBackScreenSignal>();
            SignalHub.AddSignal<GoForwardScreenSignal>();
        }

        public void OnDestroy()
        {
            SignalHub.RemoveSignal<SwapScreenViewSignal>();
            SignalHub.RemoveSignal<GoBackScreenSignal>();
            SignalHub.RemoveSignal<GoForwardScreenSignal>();
        }
    }
}
