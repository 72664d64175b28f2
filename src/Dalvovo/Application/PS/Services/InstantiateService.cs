/*
 * Creates prefab instances with dependency injection. A prefab is either instantiated locally or
 * spawned on the server through the local player's PlayerObjectSpawner. Both paths end in
 * BroadcastEvents, which hands the new object to the caller's callback and then raises
 * OnReplayGameObjectSpawned for replay objects. The networked path is asynchronous: Create returns
 * before the object exists, and the callback runs only when the server confirms the spawn.
 */
using Dalvovo.Application.Services;
using Dalvovo.Utils;
using System;
using Unity.Netcode;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    public class InstantiateService : BaseService, IInstantiateService
    {
        private readonly IObjectResolver _objectResolver;
        private readonly IAddressablesService _assetsService;

        /// <summary>
        /// Raised after the caller's callback, and only for objects that ReplayUtils identifies as
        /// replay objects.
        /// </summary>
        public event Action<GameObject> OnReplayGameObjectSpawned;
        
        public InstantiateService(IObjectResolver container, IAddressablesService assetService)
        {
            _objectResolver = container;
            _assetsService = assetService;
        }

        public override void Initialize()
        {
            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
        }
        
        /// <summary>
        /// Instantiates a prefab with VContainer and injects dependencies.
        /// If the prefab is a NetworkObject, spawning is requested to the server
        /// through the local player's PlayerObjectSpawner.
        ///
        /// Otherwise the prefab is instantiated locally.
        ///
        /// After spawning, onSpawn is invoked on the requesting machine.
        /// </summary>
        /// <param name="prefab">Prefab asset to instantiate</param>
        /// <param name="onSpawn">Callback action invoked after instantiated</param>
        /// <param name="spawnSettings">Spawn settings</param>

        public void Create(GameObject prefab, Action<GameObject> onSpawn, SpawnSettings spawnSettings = null)
        {
            if (prefab == null) throw new ArgumentNullException(nameof(prefab));

            // Check if it is a NetworkObject
            if (prefab.GetComponent<NetworkObject>() != null) 
            {
                // Only a NetworkObject on the prefab root selects this path; one on a child object
                // does not.
                SpawnNetworked(prefab, onSpawn, spawnSettings);
            }
            else 
            {
                SpawnLocal(prefab, onSpawn, spawnSettings);
            }
        }

        private void SpawnNetworked(GameObject prefab, Action<GameObject> onSpawn, SpawnSettings spawnSettings)
        {
            // The null-conditionals cover a missing local client or player object. In those cases,
            // as when the component is absent, the request is dropped and onSpawn is never called.
            PlayerObjectSpawner playerObjectSpawner = NetworkManager.Singleton.LocalClient?.PlayerObject?.GetComponent<PlayerObjectSpawner>();
            
            if (playerObjectSpawner == null)
            {
                Debug.LogError($"[{this}] PlayerObjectSpawner not found.");
                return;
            }
                
            playerObjectSpawner.RequestSpawnObject(
                prefab,
                spawnedObject => OnNetworkObjectSpawned(spawnedObject, onSpawn),
                spawnSettings
            );
        }

        private void OnNetworkObjectSpawned(GameObject spawnedObject, Action<GameObject> onSpawn)
        {
            BroadcastEvents(spawnedObject, onSpawn);
        }

        private void SpawnLocal(GameObject prefab, Action<GameObject> onSpawn, SpawnSettings spawnSettings)
        {
            // The resolver instantiates and injects the object before any parenting is applied.
            GameObject gameObject = _objectResolver.Instantiate(prefab);

            if (spawnSettings?.Parent != null)
            {
                // SetParent with false keeps the prefab's local position, rotation and scale
                // relative to the new parent; the reset variant is used only when
                // ResetTransformToParent is set.
                if (spawnSettings.ResetTransformToParent)
                    gameObject.transform.SetParentAndResetTransform(spawnSettings.Parent.transform);
                else
                    gameObject.transform.SetParent(spawnSettings.Parent.transform, false);
            }

            BroadcastEvents(gameObject, onSpawn);
        }

        /// <summary>
        /// A null onSpawn is tolerated here, and the replay event still fires.
        /// </summary>
        private void BroadcastEvents(GameObject spawnedObject, Action<GameObject> onSpawn)
        {
            onSpawn?.Invoke(spawnedObject);

            if (ReplayUtils.IsReplayObject(spawnedObject))
                OnReplayGameObjectSpawned?.Invoke(spawnedObject);
        }
    }
}
