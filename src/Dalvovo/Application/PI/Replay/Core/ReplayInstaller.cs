/*
 * Registers the replay scene's managers and services in VContainer. ReplayManager and
 * ReplayOrchestrator are registered as entry points, so the container drives their startup. The
 * orchestrator receives the replay initialization order. InstallServices adds the GUI, session,
 * spawning and vehicle services, plus a ReplayService instance created from a serialized prefab,
 * and each of these is exposed through its interfaces.
 */
using Dalvovo.Application.Core;
using Dalvovo.Application.Hook.Scenery;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Product;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PI.Replay.Services;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.GUI;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.Replay.Core
{
    public class
        ReplayInstaller : InstallerComponent
    {
        [SerializeField] private AbstractGUIScreen _replayScreen;
        [SerializeField] private ReplayService _replayService;
        public override void Install(IContainerBuilder builder)
        {
            // RegisterEntryPoint lets VContainer call ReplayManager.Initialize when the scope
            // builds, which loads the config and the replay file header.
            builder.RegisterEntryPoint<ReplayManager>(Lifetime.Singleton).As<IReplayManager>();
            builder.Register<ReplayFileManager>(Lifetime.Singleton).As<IReplayFileManager>();
            // The parameter name must match the orchestrator's constructor argument exactly,
            // otherwise VContainer cannot bind the order list.
            builder.RegisterEntryPoint<ReplayOrchestrator>(Lifetime.Singleton).As<IReplayOrchestrator>().WithParameter("initializationServiceOrder",InitializationList.replayInitializationOrder);
            // Scoped, unlike the singletons here, so each child scope gets its own SceneryHook.
            builder.Register<SceneryHook>(Lifetime.Scoped).AsImplementedInterfaces();
            
            InstallServices(builder);
        }

        private void InstallServices(IContainerBuilder builder)
        {
            // The serialized replay screen is bound by the constructor parameter name "screen".
            builder.Register<SceneGUIService>(Lifetime.Singleton).AsImplementedInterfaces().WithParameter("screen", _replayScreen);
            // The replay's session is the one the file recorded, and its objects are spawned as
            // the simulation spawns them.
            builder.Register<SessionManager>(Lifetime.Singleton).As<ISessionManager>();
            builder.Register<InstantiateService>(Lifetime.Singleton).AsImplementedInterfaces();
            builder.Register<VehicleFactory>(Lifetime.Singleton).AsSelf();
            builder.Register<ReplayVehicleService>(Lifetime.Singleton).AsImplementedInterfaces();
            // VContainer creates a new instance of the serialized ReplayService prefab and injects
            // it, instead of using the object in the scene.
            builder.RegisterComponentInNewPrefab(_replayService, Lifetime.Singleton).AsImplementedInterfaces();
        }
    }
}
