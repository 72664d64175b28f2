using System;
using System.Collections.Generic;
using Dalvovo.Application.PI.Instructor.Missions;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.PI.Mvc;
using Dalvovo.Application.Hook.Scenery;
using Dalvovo.Application.PI.Replay.Services;
using Dalvovo.Application.PS.Mvc;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Services.Localization;
using Dalvovo.Application.Services.Telematics;

namespace Dalvovo.Application.Core
{
    /// <summary>
    /// The order in which each scope's orchestrator runs its pre-hooks, services and post-hooks.
    /// A step whose type is not listed is not run.
    /// </summary>
    public static class InitializationList
    {
        public static readonly List<Type> applicationPreHooksInitializationOrder = new List<Type>();
        public static readonly List<Type> applicationPostHooksInitializationOrder = new List<Type>();
        /// <summary>
        /// The GUI starts early so that a later failure, the licence check included, is shown.
        /// </summary>
        public static readonly List<Type> applicationInitializationOrder = new List<Type>
        {
            typeof(ILocalizationService),
            typeof(IGUIService),
            typeof(IAudioService),
            typeof(IVehicleDatabaseService),
            typeof(IRegistryService),
            typeof(IBabelService),
            typeof(IInputService),
            typeof(ITelematicService),
        };

        public static readonly List<Type> piPreHooksInitializationOrder = new List<Type>();
        public static readonly List<Type> piPostHooksInitializationOrder = new List<Type> { typeof(PIModel) };
        public static readonly List<Type> piInitializationOrder = new List<Type>();

        /// <summary>
        /// The network service is ready once the instructor gives the station a session; the
        /// session's scenery is loaded and the status screen shown after it.
        /// </summary>
        public static readonly List<Type> instructorPreHooksInitializationOrder = new List<Type>();
        public static readonly List<Type> instructorPostHooksInitializationOrder = new List<Type> { typeof(MissionsModel) };
        public static readonly List<Type> instructorInitializationOrder = new List<Type> { typeof(IInstructorNetworkService) };

        public static readonly List<Type> psPreHooksInitializationOrder = new List<Type>();
        public static readonly List<Type> psPostHooksInitializationOrder = new List<Type> { typeof(ISceneryHook), typeof(IPSModel) };
        public static readonly List<Type> psInitializationOrder = new List<Type> { typeof(IPSNetworkService) };

        public static readonly List<Type> hostPreHooksInitializationOrder = new List<Type>();
        public static readonly List<Type> hostPostHooksInitializationOrder = new List<Type>();
        /// <summary>
        /// The scenery's settings come first: the spawn zones and the ambience read them. The
        /// vehicle is built at its spawn zone, and before the camera, which sits on its driving
        /// pivot; the environment (the Enviro sky the camera renders with) before the camera; the
        /// traffic after the vehicle it follows and the environment whose day phase lights its cars.
        /// Recording comes last, when there is something to record.
        /// </summary>
        public static readonly List<Type> hostInitializationOrder = new List<Type> { typeof(ISceneryDatabaseService), typeof(IInstantiateService), typeof(ISpawnPointService), typeof(ISceneAudioService), typeof(ISceneVehicleDatabaseService), typeof(IVehicleService), typeof(IDatabusService), typeof(IEnvironmentService), typeof(ICameraService), typeof(ITrafficService), typeof(IRecordService) };

        public static readonly List<Type> clientPreHooksInitializationOrder = new List<Type>();
        public static readonly List<Type> clientPostHooksInitializationOrder = new List<Type>();
        public static readonly List<Type> clientInitializationOrder = new List<Type> { typeof(ISceneryDatabaseService), typeof(IInstantiateService), typeof(ISpawnPointService), typeof(ISceneAudioService), typeof(ISceneVehicleDatabaseService), typeof(IVehicleService), typeof(IDatabusService), typeof(IEnvironmentService), typeof(ICameraService), typeof(IRecordService) };

        public static readonly List<Type> tMPreHooksInitializationOrder = new List<Type>();
        public static readonly List<Type> tMPostHooksInitializationOrder = new List<Type> { typeof(PI.TM.Mvc.TrainingManagerMVC.TMModel) };
        public static readonly List<Type> tMInitializationOrder = new List<Type>();

        /// <summary>
        /// The exercise's scenery is loaded before the editor screen shows.
        /// </summary>
        public static readonly List<Type> tmEditorPreHooksInitializationOrder = new List<Type> { typeof(Hook.Scenery.SceneryHook) };
        public static readonly List<Type> tmEditorPostHooksInitializationOrder = new List<Type> { typeof(Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc.screen.TMEditorModel) };
        /// <summary>
        /// The map camera is framed on the loaded scenery.
        /// </summary>
        public static readonly List<Type> tMEditorInitializationOrder = new List<Type> { typeof(PI.TM.Services.ITMCameraService) };

        public static readonly List<Type> replayInitializationOrder = new List<Type> { typeof(IReplayService) };
    }
}
