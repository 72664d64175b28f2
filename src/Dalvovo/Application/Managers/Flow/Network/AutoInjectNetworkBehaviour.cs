using Unity.Netcode;

namespace Dalvovo.Application.Managers.Flow.Network
{
    /// <summary>
    /// A network behaviour that injects itself once spawned, through the NetworkInjectorManager on
    /// the NetworkManager, and then calls OnNetworkInject.
    /// </summary>
    public abstract class AutoInjectNetworkBehaviour : NetworkBehaviour
    {
        /// <summary>
        /// With injectGameObject every behaviour of the GameObject is injected; without, only this
        /// one.
        /// </summary>
        protected void Inject(bool injectGameObject = true)
        {
            var injector = NetworkManager.GetComponent<NetworkInjectorManager>();
            if (injectGameObject)
                injector.InjectGameObject(gameObject);
            else
                injector.Inject(this);

            OnNetworkInject();
        }

        protected virtual void OnNetworkInject()
        {
        }
    }
}
