using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// TEMPORARY: registers what the host and client service installers will register for the
    /// spawn, scenery and spawning services until those installers come into the build: the
    /// instantiate service, the scenery database (the host's local one or the client's networked
    /// one) and, on the host, the next-spawn input.
    /// </summary>
    public class SpawnTemporaryInstaller : InstallerComponent
    {
        [SerializeField] private SceneryDatabaseService _sceneryDatabaseService;
        [SerializeField] private NetSceneryService _netSceneryService;
        [SerializeField] private bool _spawnInput;

        public override void Install(IContainerBuilder builder)
        {
            builder.Register<InstantiateService>(Lifetime.Singleton).AsImplementedInterfaces();
            if (_sceneryDatabaseService != null)
                builder.RegisterComponentInNewPrefab(_sceneryDatabaseService, Lifetime.Singleton).AsImplementedInterfaces();
            if (_netSceneryService != null)
                builder.RegisterComponentInNewPrefab(_netSceneryService, Lifetime.Singleton).AsImplementedInterfaces();
            if (_spawnInput)
                builder.RegisterEntryPoint<SpawnInput>(Lifetime.Singleton).AsSelf().As<IInitializable>();
        }
    }
}
