/*
 * Sets up the missions screen for the container and the signal hub. Install registers
 * MissionsModel and MissionsController as singletons, resolvable both by their own type and by
 * each interface they implement. It then registers every mission signal type that MissionsModel
 * fetches through SignalHub.GetSignal. OnDestroy removes that same set of signals. For this
 * reason, any signal added to AddSignals needs a matching line in RemoveSignals.
 */
using VContainer;
using VContainer.Unity;

using Dalvovo.Application.Managers.Mvc;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class MissionsMvcInstaller : InstallerComponent
    {
        public override void Install(IContainerBuilder builder)
        {
            // AsImplementedInterfaces lets the container provide this one singleton wherever
            // IMissionsModel or IHook is requested, while AsSelf also allows requests for the
            // concrete type.
            builder.Register<MissionsModel>(Lifetime.Singleton).AsImplementedInterfaces().AsSelf();
            builder.Register<MissionsController>(Lifetime.Singleton).AsImplementedInterfaces().AsSelf();

            AddSignals();
        }

        /// <summary>
        /// Registers all seventeen signal classes declared for missions. Each must exist in the hub
        /// before a GetSignal call for its type dispatches to it.
        /// </summary>
        private void AddSignals()
        {
            SignalHub.AddSignal<ShowNewMissionSignal>();
            SignalHub.AddSignal<ShowNewStudentSignal>();
            SignalHub.AddSignal<AddStudentSignal>();
            SignalHub.AddSignal<AddNewMissionSignal>();
            SignalHub.AddSignal<RemoveMissionSignal>();
            SignalHub.AddSignal<UpdateMissionSignal>();
            SignalHub.AddSignal<UpdateAvailableSimulatorsSignal>();
            SignalHub.AddSignal<LoadMissionsSignal>();
            SignalHub.AddSignal<UpdateSessionTimeSignal>();
            SignalHub.AddSignal<RemoveStudentSignal>();
            SignalHub.AddSignal<SelectStudentSignal>();
            SignalHub.AddSignal<UpdateStudentsSignal>();
            SignalHub.AddSignal<UpdateSimulatorsSignal>();
            SignalHub.AddSignal<UpdateExercisesSignal>();
            SignalHub.AddSignal<UpdateSceneriesSignal>();
            SignalHub.AddSignal<UpdateVehiclesSignal>();
            SignalHub.AddSignal<UpdateSessionsSignal>();
        }

        /// <summary>
        /// Removes exactly the seventeen signals that AddSignals registered, in the same order.
        /// </summary>
        public void OnDestroy() => RemoveSignals();

        private void RemoveSignals()
        {
            SignalHub.RemoveSignal<ShowNewMissionSignal>();
            SignalHub.RemoveSignal<ShowNewStudentSignal>();
            SignalHub.RemoveSignal<AddStudentSignal>();
            SignalHub.RemoveSignal<AddNewMissionSignal>();
            SignalHub.RemoveSignal<RemoveMissionSignal>();
            SignalHub.RemoveSignal<UpdateMissionSignal>();
            SignalHub.RemoveSignal<UpdateAvailableSimulatorsSignal>();
            SignalHub.RemoveSignal<LoadMissionsSignal>();
            SignalHub.RemoveSignal<UpdateSessionTimeSignal>();
            SignalHub.RemoveSignal<RemoveStudentSignal>();
            SignalHub.RemoveSignal<SelectStudentSignal>();
            SignalHub.RemoveSignal<UpdateStudentsSignal>();
            SignalHub.RemoveSignal<UpdateSimulatorsSignal>();
            SignalHub.RemoveSignal<UpdateExercisesSignal>();
            SignalHub.RemoveSignal<UpdateSceneriesSignal>();
            SignalHub.RemoveSignal<UpdateVehiclesSignal>();
            SignalHub.RemoveSignal<UpdateSessionsSignal>();
        }
    }
}
