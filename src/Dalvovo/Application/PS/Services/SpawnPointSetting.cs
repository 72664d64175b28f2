/*
 * Scenery setting asset that holds two spawn zone prefabs, one for each circulation side, and a
 * flag that chooses between them. SpawnPointService reads it from the scenery database, or falls
 * back to its own serialized copy, and instantiates the prefab that GetSpawnPointPrefab returns.
 */
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [CreateAssetMenu(fileName = "SpawnPointSetting", menuName = "ScriptableObjects/SpawnPoint Setting", order = 1)]
    [System.Serializable]
    public class SpawnPointSetting : ScenerySettings
    {
        [SerializeField] private bool _circulationDirectionRight = true;
        [SerializeField] private GameObject _spawnPointPrefabRight;
        [SerializeField] private GameObject _spawnPointPrefabLeft;

        public bool CirculationDirectionRight => _circulationDirectionRight;
        public GameObject SpawnPointPrefabRight => _spawnPointPrefabRight;
        public GameObject SpawnPointPrefabLeft => _spawnPointPrefabLeft;

        public GameObject GetSpawnPointPrefab()
        {
            return _circulationDirectionRight ? _spawnPointPrefabRight : _spawnPointPrefabLeft;
        }
    }
}
