/*
 * Registers the camera parts with the VContainer builder: the camera service from a new prefab
 * instance under its interfaces, the factory, the two scene template components that the factory
 * and LogicCamera inject, and CameraInput as an entry point so that Initialize and Dispose are
 * called on it.
 */
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    public class CameraInstaller : InstallerComponent
    {
        [SerializeField] CameraService _cameraServicePrefab;
        [SerializeField] LogicCamera _logicCameraTemplate;
        [SerializeField] CameraTemplateWrapper _cameraTemplate;

        public override void Install(IContainerBuilder builder)
        {
            builder.RegisterComponentInNewPrefab(_cameraServicePrefab, Lifetime.Singleton)
                .AsImplementedInterfaces();

            builder.Register<LogicCameraFactory>(Lifetime.Singleton)
                .AsSelf();

            builder.RegisterComponent(_logicCameraTemplate)
                .AsSelf();

            builder.RegisterComponent(_cameraTemplate)
                .AsSelf();

            builder.RegisterEntryPoint<CameraInput>(Lifetime.Singleton)
                .AsSelf();
        }

    }
}
