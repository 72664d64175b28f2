using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.Managers.Flow.Network
{
    /// <summary>
    /// Sits on the NetworkManager's GameObject. Objects the network spawns were instantiated by no
    /// scope, so they are injected here from the resolver of the current scope.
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

        public void Inject(object target)
        {
            _flowManager.CurrentIObjectResolver.Inject(target);
        }
    }
}
