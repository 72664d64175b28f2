/*
 * Registers the shared application services as singletons. These are plain classes exposed through
 * their interfaces, an input service on a new game object, copies of the service prefabs assigned
 * in the inspector, and the screen view database as an existing component.
 */
using Dalvovo.Application.PI.Replay.Services;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Services.Telematics;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.Core
{
    public class ApplicationServicesInstaller : InstallerComponent
    {
        [SerializeField]
        private GUIService _guiService = null;

        [SerializeField]
        private ScreenViewDatabase _screenViewDatabase = null;
        
        [SerializeField]
        private GlobalAudioService _audioService = null;

        [SerializeField]
        private VehicleDatabaseService _vehicleDatabaseService = null;

        [SerializeField]
        private RegistryService _registryService = null;
        
        public override void Install(IContainerBuilder builder)
        {
            builder.Register<BabelService>(Lifetime.Singleton)
                .AsImplementedInterfaces();
            
            builder.Register<TelematicService>(Lifetime.Singleton)
                .AsImplementedInterfaces();

            builder.Register<Dalvovo.Application.Services.AddressablesService>(Lifetime.Singleton)
                .AsImplementedInterfaces();

            // Registered only under its concrete type, so consumers must ask for the factory class
            // itself.
            builder.Register<BabelControllerForRewiredFactory>(Lifetime.Singleton);

            builder.RegisterComponentOnNewGameObject<RewiredInputService>(Lifetime.Singleton)
                .AsImplementedInterfaces();

            // Each of these instantiates a new copy of the assigned prefab and exposes its
            // component through every interface it implements.
            builder.RegisterComponentInNewPrefab(_guiService, Lifetime.Singleton)
                .AsImplementedInterfaces();
            
            builder.RegisterComponentInNewPrefab(_vehicleDatabaseService, Lifetime.Singleton)
                .AsImplementedInterfaces();

            builder.RegisterComponentInNewPrefab(_audioService, Lifetime.Singleton)
                .AsImplementedInterfaces();

            builder.RegisterComponentInNewPrefab(_registryService, Lifetime.Singleton)
                .AsImplementedInterfaces();

            // Unlike the services above, the database component is used as assigned, without
            // making a copy, and only under its own type.
            builder.RegisterComponent(_screenViewDatabase);
        }
    }
}
