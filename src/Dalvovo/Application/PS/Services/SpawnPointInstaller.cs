/*
 * Registers the SpawnPointService prefab with the container as a singleton built from a new
 * instance, exposed under its implemented interfaces.
 */
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer;
using VContainer.Unity;
namespace Dalvovo.Application.PS.Services
{
    public class SpawnPointInstaller : InstallerComponent
    {
#pragma warning disable
        [SerializeField] SpawnPointService _spawnPointService;
#pragma warning restore
        public override void Install(IContainerBuilder builder)
        {
            builder.RegisterComponentInNewPrefab(_spawnPointService, Lifetime.Singleton)
                .AsImplementedInterfaces();
        }
    }
}
