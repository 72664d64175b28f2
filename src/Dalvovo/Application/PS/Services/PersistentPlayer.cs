/*
 * Registers each spawned player object in an injected runtime collection and unregisters it on
 * despawn or destroy. On spawn the object gets a fresh PlayerAvatar, and after injection it gets
 * the session's SimulatorInfo. PlayerAvatar notifies listeners through its onReady delegate
 * whenever IsReady is set to true.
 */
using Dalvovo.Application.Managers.Flow.Network;
using Dalvovo.Application.Managers.Session;
using System;
using Unity.Netcode;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Network player object that persists across scene loads and holds
    /// the player's avatar and simulator info.
    /// </summary>
    [RequireComponent(typeof(NetworkObject))]
    public class PersistentPlayer : AutoInjectNetworkBehaviour
    {
        /// <summary>
        /// Any inspector value is replaced by the injected collection in Resolve.
        /// </summary>
        [Obsolete] [SerializeField] 
        private PersistentPlayerRuntimeCollection _persistentPlayerRuntimeCollection;

        public SimulatorInfo SimulatorInfo { get; private set; }
        public PlayerAvatar PlayerAvatar { get; private set; }
        private ISessionManager _sessionManager;

        [Inject]
        private void Resolve(ISessionManager sessionManager, PersistentPlayerRuntimeCollection persistentPlayerRuntimeCollection)
        {
            _sessionManager = sessionManager;
            _persistentPlayerRuntimeCollection = persistentPlayerRuntimeCollection;
        }

        #region NetworkBehaviour Callbacks

        public override void OnNetworkSpawn()
        {
            DontDestroyOnLoad(gameObject);
            // Example: owner client 3 gives the name "PersistentPlayer3".
            gameObject.name = $"PersistentPlayer{OwnerClientId}";
            // Uses the collection assigned in Resolve, so injection must have happened before
            // spawn.
            _persistentPlayerRuntimeCollection.Add(this);

            // A new avatar on every spawn, so readiness and the vehicle reference start empty.
            PlayerAvatar = new PlayerAvatar();

            Inject(false);
        }

        protected override void OnNetworkInject()
        {
            // SimulatorInfo stays null until this runs.
            SimulatorInfo = _sessionManager.SimulatorInfo;
        }

        public override void OnNetworkDespawn()
        {
            // Removal runs on both despawn and destroy, so the same player can be removed twice.
            RemovePersistentPlayer();
        }
        
        public override void OnDestroy()
        {
            base.OnDestroy();

            RemovePersistentPlayer();
        }

        private void RemovePersistentPlayer()
        {
            _persistentPlayerRuntimeCollection.Remove(this);
        }        
        #endregion
    }
    
    public class PlayerAvatar
    {
        // Events
        public Action<PlayerAvatar> onReady;

        // State
        private bool _isReady;

        public bool IsReady
        {
            get => _isReady;

            // Every assignment of true invokes onReady, even when the avatar is already ready;
            // assigning false notifies no one.
            internal set
            {
                _isReady = value;

                if (value)
                    onReady?.Invoke(this);
            }
        }

        // Components
        public GameObject VehiclePhysics { get; internal set; }
    }
}
