using Unity.Netcode;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Managers
{
    /// <summary>
    /// Registers the camera discovery from its prefab in the scope whose camera service it reports.
    /// As an entry point it spawns itself on the network when the scope is built, which only the
    /// server of a running session does: the stations get their copy from the server, and answer
    /// its broadcasts with their camera parameters.
    /// </summary>
    public class CameraDiscoveryInstaller : InstallerComponent
    {
        [SerializeField] private CameraDiscovery _cameraDiscovery;

        public override void Install(IContainerBuilder builder)
        {
            if (!NetworkManager.Singleton.IsServer)
                return;

            builder.RegisterComponentInNewPrefab(_cameraDiscovery, Lifetime.Singleton).AsImplementedInterfaces().AsSelf();
        }
    }
}
