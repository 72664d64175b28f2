/*
 * Registers the scene audio service by instantiating its prefab as a container singleton,
 * reachable only through the interfaces it implements.
 */
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    public class SceneAudioInstaller : InstallerComponent
    {
        [SerializeField]
        SceneAudioService sceneAudioService;

        public override void Install(IContainerBuilder builder)
        {
            builder.RegisterComponentInNewPrefab(sceneAudioService, Lifetime.Singleton).AsImplementedInterfaces();
        }
    }
}
