/*
 * Installer that keeps inspector references to the SM manager, operation manager and camera
 * discovery components; its Install adds nothing to the builder.
 */
using Dalvovo.Application.PS.Core;
using Unity.Netcode;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Managers
{
    public class Dragon8x8SMInstaller : PSInstaller
    {
        [SerializeField] private Dragon8x8SMManager dragon8X8UdpManager;
        [SerializeField] private OperationManager operationManager;
        [SerializeField] private CameraDiscovery cameraDiscovery;

        public override void Install(IContainerBuilder builder){}
    }
}
