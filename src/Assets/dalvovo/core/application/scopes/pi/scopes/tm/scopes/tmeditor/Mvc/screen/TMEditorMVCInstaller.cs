/*
 * Registers the editor's model and controller as singletons and adds the editor's six signals to
 * the shared SignalHub on install. OnDestroy removes the same six signals.
 */
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc.screen;
using Dalvovo.Application.Managers.Mvc;
using VContainer;
using VContainer.Unity;

namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc.screen
{
    public class TMEditorMVCInstaller : InstallerComponent
    {
        public override void Install(IContainerBuilder builder)
        {
            // AsImplementedInterfaces also exposes the model as IHook and ITMEditorModel, and
            // AsSelf lets the controller receive the concrete type.
            builder.Register<TMEditorModel>(Lifetime.Singleton).AsImplementedInterfaces().AsSelf();
            builder.Register<TMEditorController>(Lifetime.Singleton).AsSelf();

            AddSignals();
        }

        private void AddSignals()
        {
            SignalHub.AddSignal<ExitTMEditorSignal>();
            SignalHub.AddSignal<CreateExerciseElementFromSaveSignal>();
            SignalHub.AddSignal<LoadPropertiesFromSaveSignal>();
            SignalHub.AddSignal<LoadSecondaryPropertiesFromSaveSignal>();
            SignalHub.AddSignal<LoadEventFromSaveSignal>();
            SignalHub.AddSignal<LoadActionFromSaveSignal>();
        }

        /// <summary>
        /// Removes the editor's signals when its scope closes, so the next editor adds them again.
        /// </summary>
        public void OnDestroy()
        {
            SignalHub.RemoveSignal<ExitTMEditorSignal>();
            SignalHub.RemoveSignal<CreateExerciseElementFromSaveSignal>();
            SignalHub.RemoveSignal<LoadPropertiesFromSaveSignal>();
            SignalHub.RemoveSignal<LoadSecondaryPropertiesFromSaveSignal>();
            SignalHub.RemoveSignal<LoadEventFromSaveSignal>();
            SignalHub.RemoveSignal<LoadActionFromSaveSignal>();
        }
    }
}
