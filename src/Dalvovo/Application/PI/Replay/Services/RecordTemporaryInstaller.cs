using Dalvovo.Application.PS.Services;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// TEMPORARY, until HostServicesInstaller and ClientServicesInstaller come into the build:
    /// registers what their recording lines would (the record service and its input), and the
    /// instantiate service their first line registers.
    /// </summary>
    public class RecordTemporaryInstaller : InstallerComponent
    {
        [SerializeField] private RecordService _recordService;

        public override void Install(IContainerBuilder builder)
        {
            builder.Register<InstantiateService>(Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_recordService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterEntryPoint<RecordInput>(Lifetime.Singleton).AsSelf().As<IInitializable>();
        }
    }
}
