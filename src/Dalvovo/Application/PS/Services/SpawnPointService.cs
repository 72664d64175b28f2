/*
 * Keeps two registries of spawn locations. The first holds scene spawn zones, taken from a zone
 * prefab that Initialize instantiates and keyed by each zone's index. The second holds player
 * spawn points, keyed by player id and then by spawn point index. Initialize fills the static
 * ValidVehicleClasses table first, because SpawnZoneDescriptor.Initialize reads it while each zone
 * maps vehicle classes to its points. Player points come from SpawnPointData, from descriptors
 * made elsewhere, or from a per-vehicle XML pivot file that moves existing points of player 0 or
 * adds new ones. Shutdown destroys the created objects and empties both registries so Initialize
 * can run again.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using VContainer;
using Dalvovo.Utils;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
    public class SpawnPointService : BaseMonoService, ISpawnPointService
    {
        [SerializeField]
        private SpawnPointSetting _spawnPointSetting;

        /// <summary>
        /// Static and shared with every SpawnZoneDescriptor: maps a spawn point type to the vehicle
        /// classes it accepts. It is null until Initialize runs, and each Initialize replaces it.
        /// </summary>
        public static Dictionary<SpawnPointType, List<VehicleClass>> ValidVehicleClasses;

        private Dictionary<int, SpawnZoneDescriptor> _spawnZones = new();
        /// <summary>
        /// Outer key is the player id, inner key the spawn point index; registering the same pair
        /// again replaces the stored descriptor.
        /// </summary>
        private Dictionary<int, Dictionary<int, SpawnPointDescriptor>> _playerSpawnPoints = new();

        private ISceneryDatabaseService _sceneryService;
        private ISessionManager _sessionManager;

        public int SpawnZonesCount => _spawnZones.Count;
        
        /// <summary>
        /// Called by VContainer on injection; Initialize reads _sceneryService, so injection has to
        /// happen first.
        /// </summary>
        [Inject]
        private void Resolve(ISceneryDatabaseService sceneryService, ISessionManager sessionManager)
        {
            _sceneryService = sceneryService;
            _sessionManager = sessionManager;
        }

        public override void Initialize()
        {
            // Order matters: zones look up ValidVehicleClasses during RegisterSceneSpawnPoints,
            // and a missing table, or a point type absent from it, throws there.
            SetValidVehicleClasses();
            RegisterSceneSpawnPoints();
            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
            foreach (KeyValuePair<int, SpawnZoneDescriptor> spawnZone in _spawnZones)
            {
                // A zone's root is the instantiated zone prefab, so this removes the whole
                // instance together with all its zones.
                Destroy(spawnZone.Value.transform.root.gameObject);
            }
            // Player spawn points sit under this service, a vehicle or a scene object, so only
            // each point's own object is destroyed.
            foreach (KeyValuePair<int, Dictionary<int,SpawnPointDescriptor>> spawnPoints in _playerSpawnPoints)
            {
                foreach (KeyValuePair<int, SpawnPointDescriptor> spawnPoint in spawnPoints.Value)
                {
                    Destroy(spawnPoint.Value.gameObject);
                }
            }
            // Emptying the registries lets a later Initialize add the same zone indices again;
            // Dictionary.Add would throw on a leftover key.
            _spawnZones.Clear();
            _playerSpawnPoints.Clear();
        }

        public void OnExerciseEndInScene() {}

        private void SetValidVehicleClasses()
        {
            // A vehicle class listed under no type never gets a matching point in a zone and falls
            // back to that zone's first point.
            ValidVehicleClasses = new()
            {
                {
                    SpawnPointType.BASE, new()
                    {
                        VehicleClass.A1,
                        VehicleClass.A
                    }
                },
                {
                    SpawnPointType.ARTICULATED, new()
                    {
                        VehicleClass.B,
                        VehicleClass.C,
                        VehicleClass.C1
                    }
                },
                {
                    SpawnPointType.LONG, new()
                    {
                        VehicleClass.D,
                        VehicleClass.D1,
                        VehicleClass.F
                    }
                },
                {
                    SpawnPointType.INSTRUCTOR, new()
                    {
                        VehicleClass.INSTRUCTOR
                    }
                }
            };
        }

        private void RegisterSceneSpawnPoints()
        {
            // A setting read from the scenery database replaces the inspector-assigned one; when
            // none is read, the serialized field is used as is.
            SpawnPointSetting spawnPointSetting = _sceneryService.Read<SpawnPointSetting>();
            if (spawnPointSetting != null)
            {
                _spawnPointSetting = spawnPointSetting;
            }
            // The prefab depends on the setting's circulation side; every active
            // SpawnZoneDescriptor in the new instance, at any depth, is collected.
            SpawnZoneDescriptor[] spawnZones = Instantiate(_spawnPointSetting.GetSpawnPointPrefab()).GetComponentsInChildren<SpawnZoneDescriptor>();
            
            foreach (SpawnZoneDescriptor spawnZone in spawnZones)
            {
                spawnZone.Initialize();
                // Add throws when two zones share a SpawnPointIndex.
                _spawnZones.Add(spawnZone.SpawnPointIndex, spawnZone);
            }
        }

        public void RegisterPlayerSpawnPoint(SpawnPointData spawnPointData, int playerId, int spawnPointIndex)
        {
            // The pose is applied in world space here, unlike the XML path, which sets local
            // values under its parent.
            GameObject spawnPointObject = new($"SpawnPoint_{playerId}_{spawnPointIndex}");
            spawnPointObject.transform.position = spawnPointData.Position;
            spawnPointObject.transform.eulerAngles = spawnPointData.Rotation;
            // Parented under this service; Shutdown destroys each point.
            spawnPointObject.transform.parent = this.transform;

            SpawnPointDescriptor spawnPointDescriptor = spawnPointObject.AddComponent<SpawnPointDescriptor>();
            spawnPointDescriptor.Initialize(spawnPointObject.transform);
            
            RegisterPlayerSpawnPoint(spawnPointDescriptor, playerId, spawnPointIndex);
        }

        private void RegisterPlayerSpawnPointFromXML(PivotDescriptor pivot, int playerId, int spawnPointIndex, Transform parent)
        {
            GameObject spawnPointObject = new();
            if (pivot.label == null)
            {
                spawnPointObject.name = $"SpawnPoint_{playerId}_{spawnPointIndex}";
            }else
            {
                spawnPointObject.name = pivot.label;
            }
            // The pivot keeps its pose local to its parent, as it is exported and as existing
            // points are overridden.
            spawnPointObject.transform.parent = parent;
            spawnPointObject.transform.localPosition = pivot.GetPosition();
            spawnPointObject.transform.localEulerAngles = pivot.GetRotationEuler();

            SpawnPointDescriptor spawnPointDescriptor = spawnPointObject.AddComponent<SpawnPointDescriptor>();
            spawnPointDescriptor.Initialize(spawnPointObject.transform);
            spawnPointDescriptor.FOV = pivot.fov;

            RegisterPlayerSpawnPoint(spawnPointDescriptor, playerId, spawnPointIndex);
        }

        /// <summary>
        /// The inner dictionary is created on a player's first point. A descriptor already stored
        /// at the same index is replaced in the registry, and its GameObject is not destroyed here.
        /// </summary>
        public void RegisterPlayerSpawnPoint(SpawnPointDescriptor spawnPointDescriptor, int playerId, int spawnPointIndex)
        {
            if (!_playerSpawnPoints.ContainsKey(playerId))
            {
                _playerSpawnPoints[playerId] = new Dictionary<int, SpawnPointDescriptor>();
            }
            
            _playerSpawnPoints[playerId][spawnPointIndex] = spawnPointDescriptor;
        }

        public SpawnPointDescriptor GetSceneSpawnPoint(int spawnZoneId, VehicleClass vehicleClass)
        {
            // An unknown zone id is logged and answered with the matching point of the first zone
            // in the dictionary's enumeration.
            if (!_spawnZones.ContainsKey(spawnZoneId))
            {
                Debug.LogError($"[{this}] There is no spawn zone with the given id: {spawnZoneId}");
                return _spawnZones.FirstOrDefault().Value.GetSpawnPoint(vehicleClass);
            }
            
            return _spawnZones[spawnZoneId].GetSpawnPoint(vehicleClass);
        }
        
        public SpawnPointDescriptor GetPlayerSpawnPoint(int playerId, int spawnPointIndex)
        {
            // Throws KeyNotFoundException when either the player id or the index is not
            // registered; the FOV getter below behaves the same.
            return _playerSpawnPoints[playerId][spawnPointIndex];
        }
        
        public float GetPlayerSpawnPointFOV(int playerId, int spawnPointIndex)
        {
            return _playerSpawnPoints[playerId][spawnPointIndex].FOV;
        }

        /// <summary>
        /// Returns the live registry, so changes made by callers change this service's state; the
        /// same holds for GetPlayerSpawnPoints.
        /// </summary>
        public Dictionary<int, SpawnZoneDescriptor> GetSpawnZones()
        {
            return _spawnZones;
        }

        public Dictionary<int, Dictionary<int, SpawnPointDescriptor>> GetPlayerSpawnPoints()
        {
            return _playerSpawnPoints;
        }

        public void InitializeOverridePivots(string vehicle, Transform parent)
        {
            // For example, vehicle "Truck" reads Truck_PivotInfo.xml from
            // configuration/vehicle/cameraPivot under the data path; a missing file only logs a
            // warning.
            string fileName = vehicle + "_PivotInfo.xml";
            var pivotsInfoPath = System.IO.Path.Combine(System.IO.Path.Combine(UnityEngine.Application.dataPath,"configuration/vehicle/cameraPivot"), fileName);
            if (File.Exists(pivotsInfoPath))
            {
                PivotsInfo pivotsInfo = XMLUtils.ParseMessageFromFile<PivotsInfo>(pivotsInfoPath);
                OverrideXMLSpawnPointSettings(parent, pivotsInfo.pivots);
            }else
            {
                Debug.LogWarning("File " + fileName + " not found in path " + pivotsInfoPath + ". Couldn't initialize overridePivots");
            }
        }

        private void OverrideXMLSpawnPointSettings(Transform parent, List<PivotDescriptor> overridePivots)
        {
            foreach (PivotDescriptor pivot in overridePivots)
            {
                // Pivots apply to player 0 only, and _playerSpawnPoints[0] throws if player 0 has
                // no points registered yet. A pivot id that is already registered updates that
                // point in place; any other id becomes a new point under parent.
                if (_playerSpawnPoints[0].ContainsKey(pivot.id))
                {
                    // Local values, as exported.
                    _playerSpawnPoints[0][pivot.id].transform.localPosition = pivot.GetPosition();
                    _playerSpawnPoints[0][pivot.id].transform.localRotation = pivot.GetRotationQuaterion();
                    _playerSpawnPoints[0][pivot.id].FOV = pivot.fov;
                    _playerSpawnPoints[0][pivot.id].name = pivot.label;
                    continue;
                }
                RegisterPlayerSpawnPointFromXML(pivot, 0, pivot.id, parent);
            }
        }
    }
}
