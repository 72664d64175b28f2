/*
 * Maps each network prefab's PrefabIdHash to the prefab and its position in the first prefab list
 * of the Netcode config. Prefabs can then be looked up by hash or turned into a list index.
 * Initialize must run before any lookup, while NetworkManager.Singleton exists.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    public class NetworkPrefabRegistry
    {
        readonly Dictionary<uint, NetObject> _prefabsDictionary = new Dictionary<uint, NetObject>();

        public void Initialize()
        {
            var prefabsList = NetworkManager.Singleton.NetworkConfig.Prefabs.NetworkPrefabsLists[0].PrefabList;

            // The stored index is the list position i and counts skipped entries, so a list [A,
            // null, B] gives A index 0 and B index 2.
            for (int i = 0; i < prefabsList.Count; i++)
            {
                GameObject prefab = prefabsList[i].Prefab;
                if (prefab == null)
                    continue;

                if (!prefab.TryGetComponent(out NetworkObject networkObject))
                {
                    Debug.LogWarning($"[NetworkPrefabRegistry] Prefab '{prefab.name}' does not have NetworkObject.");
                    continue;
                }

                uint networkHash = networkObject.PrefabIdHash;

                // The first prefab with a given hash wins. Calling Initialize again without Clear
                // reports every entry as a duplicate and keeps the old ones.
                if (_prefabsDictionary.ContainsKey(networkHash))
                {
                    Debug.LogWarning($"[{nameof(NetworkPrefabRegistry)}] Duplicate prefab hash detected for '{prefab.name}' (hash: {networkHash}). Skipping.");
                    continue;
                }

                _prefabsDictionary[networkHash] = new NetObject(prefab, i);
            }
        }

        public int GetPrefabIndex(GameObject prefab)
        {
            if (!prefab.TryGetComponent(out NetworkObject networkObject))
            {
                Debug.LogError($"[NetworkPrefabRegistry] Prefab '{prefab.name}' does not have NetworkObject.");
                // -1 means no index, both for a prefab that lacks a NetworkObject and for one that
                // is not registered.
                return -1;
            }

            uint networkHash = networkObject.PrefabIdHash;

            if (_prefabsDictionary.TryGetValue(networkHash, out var netObject))
            {
                return netObject.index;
            }

            Debug.LogError($"[NetworkPrefabRegistry] Prefab '{prefab.name}' not found in registry.");
            return -1;
        }

        public GameObject GetPrefabByHash(uint hash)
        {
            // Returns null for an unknown hash.
            return _prefabsDictionary.TryGetValue(hash, out var netObject) ? netObject.prefab : null;
        }

        public void Clear()
        {
            _prefabsDictionary.Clear();
        }
    }

    public struct NetObject
    {
        public readonly GameObject prefab;
        public readonly int index;

        public NetObject(GameObject prefab, int index)
        {
            this.prefab = prefab;
            this.index = index;
        }
    }
}
