using UnityEngine;
using VContainer.Unity;

namespace Dalvovo.Application.Managers.Flow.Network
{
    /// <summary>
    /// Sits on the network manager's object and injects the objects the network spawns with the
    /// resolver of the scope that is current at that moment.
    /// </summary>
    public class NetworkInjectorManager : MonoBehaviour
    {
        private IFlowManager _flowManager;

        public void Initialize(IFlowManager flowManager)
        {
            _flowManager = flowManager;
        }

        public void InjectGameObject(GameObject target)
        {
            _flowManager.CurrentIObjectResolver.InjectGameObject(target);
        }
    }
}
