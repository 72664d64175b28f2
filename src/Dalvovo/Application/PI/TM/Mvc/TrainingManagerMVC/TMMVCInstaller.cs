/*
 * Registers the training manager model and controller as singletons, and adds the signal that
 * carries a loaded exercise's initial configuration, which OnDestroy removes again.
 */
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.Mvc.Signals;
using Dalvovo.Application.Managers.Mvc;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.TM.Mvc.TrainingManagerMVC
{
    public class TMMVCInstaller : InstallerComponent
    {
        public override void Install(IContainerBuilder builder)
        {
            //MODEL INSTALLATION
            builder.Register<TMModel>(Lifetime.Singleton).AsImplementedInterfaces().AsSelf();
            //CONTROLLER INSTALLATION
            builder.Register<TMController>(Lifetime.Singleton).AsSelf();

            // The model's LoadExerciseSetup dispatches this signal, so it must be added before any
            // exercise is loaded.
            AddSignals();
        }
        private void AddSignals()
        {
            SignalHub.AddSignal<LoadExerciseInitialConfigSignal>();
        }

        public void OnDestroy()
        {
            RemoveSignals();
        }

        private void RemoveSignals()
        {
            SignalHub.RemoveSignal<LoadExerciseInitialConfigSignal>();
        }
    }
}
