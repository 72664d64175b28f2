/*
 * Runs a pool of traffic vehicles through the Gley traffic API. Initialize checks the settings,
 * subscribes to network, waypoint and environment events, then asks the instantiate service for a
 * holder object and for _nrOfVehicles prefabs chosen by TrafficVehicleFactory. Each created
 * vehicle is placed under the holder, deactivated and added to _trafficVehiclesInstances. When
 * that list reaches _nrOfVehicles, the API is initialized with the camera transforms and the pool,
 * and the service reports ready. _clientTransforms is the shared camera list that client connects
 * and disconnects edit and push again, while day phases and waypoint data strings drive
 * per-vehicle lights and blinkers.
 */
using Cysharp.Threading.Tasks;
using Gley.TrafficSystem;
using Gley.TrafficSystem.Internal;
using Gley.UrbanSystem.Internal;
using Dalvovo.Application.Services;
using System;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    public class TrafficService : BaseMonoService, ITrafficService
    {
        /// <summary>
        /// Filled only by OnInitVehicle, and only with instances that carry
        /// TrafficVehicleComponentWrapper; its count reaching _nrOfVehicles is what triggers
        /// InitializeTraffic and readiness.
        /// </summary>
        private readonly List<Gley.TrafficSystem.VehicleComponent> _trafficVehiclesInstances = new();
        /// <summary>
        /// Transforms handed to the traffic API as cameras: the local player's vehicle added in
        /// InitializeTraffic plus connected clients' vehicles, each client transform at most once.
        /// </summary>
        private readonly List<Transform> _clientTransforms = new();

        private IInstantiateService _instantiateService;
        private IPSNetworkService _psNetworkService;
        private IVehicleService _vehicleService;
        private IEnvironmentService _environmentService;

        private TrafficVehicleFactory _factory;

        /// <summary>
        /// Stays true for the whole of ResetTraffic, including its delay, so overlapping calls
        /// return at once.
        /// </summary>
        private bool _isResettingTraffic;
        private float _resetCooldownSeconds = 3f; // Cooldown between resets
        /// <summary>
        /// Stays -1 until SetDensity runs; afterwards it is the count passed to the API as
        /// InitialDensity.
        /// </summary>
        private int _initialActiveVehicles = -1;

        [SerializeField] private GameObject _trafficHolderPrefab;
        private Transform _trafficHolder;

        [Tooltip("Number of total vehicles in pool")]
        [SerializeField] private int _nrOfVehicles = 10;
        [Tooltip("List of different vehicles (Right Click->Create->ScriptableObjects->TrafficVehicleDatabase)")]
        [SerializeField] private TrafficVehicleDatabase _vehicleDatabase;

        [Header("Density")]
        [Tooltip("Set high priority on roads for higher traffic density(ex highways). See priority setup")]
        public bool useWaypointPriority;
        public TrafficDensity initialDensity;
        private TrafficDensity _currentDensity;
        /// <summary>
        /// Chooses what share of the pool is active at start; SetDensity turns it into a vehicle
        /// count.
        /// </summary>
        public enum TrafficDensity
        {
            Low,
            Medium,
            High
        }

        [Header("Optional Settings")]
        [Header("Spawning")]
        [Tooltip("Square located at this distance from the player are actively update. Ex: if set is to 2 -> intersections will update on a 2 square distance from the player")]
        public int activeSquareLevels = 1;
        [Tooltip("Minimum distance from the player where a vehicle can be instantiated. (If -1 the system will automatically determine this value)")]
        public float minDistanceToAdd = -1;
        [Tooltip("Distance from the player where a vehicle can be removed. (If -1 the system will automatically determine this value)")]
        public float distanceToRemove = -1;

        [Header("Intersection")]
        [Tooltip("How long yellow light is on. (If -1 the value from the intersection component will be used)")]
        public float yellowLightTime = -1;
        [Tooltip("How long green light is on. (If -1 the value from the intersection component will be used)")]
        public float greenLightTime = -1;

        [Header("Lights")]
        [Tooltip("Set the initial state of the car lights")]
        public bool lightsOn;

        [Header("Waypoints")]
        [Tooltip("Area to disable from the start if cars are not allowed to spawn there")]
        public Area disableWaypointsArea;

        [Inject]
        public void Resolve(IPSNetworkService psNetworkService, IInstantiateService instantiateService, IVehicleService vehicleService, IEnvironmentService environmentService)
        {
            _instantiateService = instantiateService;
            _psNetworkService = psNetworkService;
            _vehicleService = vehicleService;
            _environmentService = environmentService;
        }

        public override void Initialize()
        {
            // No return follows either failure report, so listeners and spawning still run after
            // it.
            if (_nrOfVehicles <= 0)
            {
                RaiseServiceFailed(ServicesError.ServiceFailed, ServicesErrorSeverity.Error,
                                   $"[{this}] Number of vehicles is 0 or less",
                                   "");
            }

            if (_vehicleDatabase == null || _vehicleDatabase.GetVehicles().Count == 0)
            {
                RaiseServiceFailed(ServicesError.ServiceFailed, ServicesErrorSeverity.Error,
                                   $"[{this}] Error with traffic vehicles database",
                                   "");
            }

            // Listeners go on before spawning starts; readiness is only raised later, from
            // OnInitVehicle, once the whole pool exists.
            AddListeners();
            CreateNetworkVehicles();
        }

        private void AddListeners()
        {
            _psNetworkService.OnClientConnected += OnNewClientConnected;
            _psNetworkService.OnClientDisconnected += OnNewClientDisConnected;
            Events.OnWaypointReached += OnWaypointReached;
            _environmentService.OnEnvironmentChanged += OnEnvironmentChanged;
        }

        private void RemoveListeners()
        {
            _psNetworkService.OnClientConnected -= OnNewClientConnected;
            _psNetworkService.OnClientDisconnected -= OnNewClientDisConnected;
            Events.OnWaypointReached -= OnWaypointReached;
            _environmentService.OnEnvironmentChanged -= OnEnvironmentChanged;
        }

        /// <summary>
        /// Dispatches on the string stored on a reached waypoint; a string matching no case does
        /// nothing. Each blinker case sets Stop before the chosen side.
        /// </summary>
        private void OnWaypointReached(int vehicleIndex, int waypointIndex, string data)
        {
            Gley.TrafficSystem.VehicleComponent vehicle = API.GetVehicleComponent(vehicleIndex);
            switch (data)
            {
                case "LightsOn":
                    if (vehicle != null)
                    {
                        vehicle.SetMainLights(true);
                    }

                    break;
                case "LightsOff":
                    if (vehicle != null)
                    {
                        vehicle.SetMainLights(false);
                    }

                    break;
                case "Remove":
                    API.RemoveVehicle(vehicle.gameObject);
                    break;
                case "Stop":
                    // Only the wrapper type offers StopSignal, so other vehicle components ignore
                    // "Stop".
                    if (vehicle is TrafficVehicleComponentWrapper trafficVehicleComponent)
                    {
                        trafficVehicleComponent.StopSignal(vehicleIndex);
                    }
                    break;
                case "ForceLBlink":
                    if (vehicle != null)
                    {
                        vehicle.SetBlinker(BlinkType.Stop);
                        vehicle.SetBlinker(BlinkType.Left);
                    }
                    break;
                case "ForceRBlink":
                    if (vehicle != null)
                    {
                        vehicle.SetBlinker(BlinkType.Stop);
                        vehicle.SetBlinker(BlinkType.Right);
                    }
                    break;
            }
        }

        private void OnEnvironmentChanged(EnvironmentConfig environmentConfig)
        {
            // Does nothing until InitializeTraffic has called API.Initialize.
            if (!API.IsInitialized()) return;

            // Night switches headlights on for every pooled vehicle, Day and Sunset switch them
            // off, and any other phase leaves them as they are.
            if (environmentConfig.dayPhase == DayPhaseType.Night)
            {
                foreach (Gley.TrafficSystem.VehicleComponent t in _trafficVehiclesInstances)
                {
                    t.SetMainLights(true);
                }
            }
            else if (environmentConfig.dayPhase == DayPhaseType.Day || environmentConfig.dayPhase == DayPhaseType.Sunset)
            {
                foreach (Gley.TrafficSystem.VehicleComponent t in _trafficVehiclesInstances)
                {
                    t.SetMainLights(false);
                }
            }
        }

        private void OnNewClientConnected(ulong clientID)
        {
            // Reaches the connecting client's avatar through the PersistentPlayer component on its
            // player network object.
            PersistentPlayer persistentPlayer = NetworkManager.Singleton.SpawnManager.GetPlayerNetworkObject(clientID).GetComponent<PersistentPlayer>();
            AddClientVehicleToTraffic(persistentPlayer);
        }

        private void OnNewClientDisConnected(ulong clientID)
        {
            foreach (Transform clientTransform in _clientTransforms)
            {
                // The loop returns straight after removing, which keeps it from iterating a
                // changed list. A vehicle without a NetworkObject (the host's own) is no client's.
                if (clientTransform.TryGetComponent(out NetworkObject networkObject) && networkObject.OwnerClientId == clientID)
                {
                    _clientTransforms.Remove(clientTransform);
                    UpdateApiClients();
                    return;
                }
            }
        }

        private void AddClientVehicleToTraffic(PersistentPlayer persistentPlayer)
        {
            // An avatar that isn't ready yet is registered later through its onReady event, which
            // OnPlayerAvatarReady unsubscribes from after the first call.
            if (persistentPlayer.PlayerAvatar.IsReady)
            {
                AddPlayerAvatarToTraffic(persistentPlayer.PlayerAvatar);
            }
            else
            {
                persistentPlayer.PlayerAvatar.onReady += OnPlayerAvatarReady;
            }
        }

        private void AddPlayerAvatarToTraffic(PlayerAvatar playerAvatar)
        {
            Transform newVehicleTransform = playerAvatar.VehiclePhysics.transform;
            if (newVehicleTransform == null)
            {
                Debug.Log($"[{this}] newVehicleTransform null");
                return;
            }

            // The Contains check keeps a repeated ready event or reconnect from listing the same
            // transform twice.
            if (!_clientTransforms.Contains(newVehicleTransform))
            {
                _clientTransforms.Add(newVehicleTransform);
            }

            UpdateApiClients();
        }

        private void OnPlayerAvatarReady(PlayerAvatar playerAvatar)
        {
            playerAvatar.onReady -= OnPlayerAvatarReady;
            AddPlayerAvatarToTraffic(playerAvatar);
        }

        private void UpdateApiClients()
        {
            // Before initialization the list is only stored; InitializeTraffic later passes the
            // whole list to API.Initialize.
            if (!API.IsInitialized()) return;

            API.SetCameras(_clientTransforms.ToArray());
        }

        public override void Shutdown()
        {
            TrafficManager.Instance.gameObject.SetActive(false);

            // DestroyImmediate removes each pooled vehicle within this call, whereas the holder
            // below goes through Destroy, which Unity defers to the end of the frame.
            foreach (var vehicle in _trafficVehiclesInstances)
            {
                UnityEngine.Object.DestroyImmediate(vehicle.gameObject);
            }

            UnityEngine.Object.Destroy(_trafficHolder.gameObject);
            RemoveListeners();
        }

        private void CreateNetworkVehicles()
        {
            // OnInitVehicle parents every vehicle under _trafficHolder, so it relies on this
            // holder callback having run before any vehicle callback.
            _instantiateService.Create(_trafficHolderPrefab, OnInitTrafficHolder);

            StartSpawning();
        }

        private void OnInitTrafficHolder(GameObject trafficHolder)
        {
            Transform mapHolder = TrafficManager.Instance.transform;
            trafficHolder.transform.SetParent(mapHolder, false);
            trafficHolder.transform.position = mapHolder.transform.position;
            _trafficHolder = trafficHolder.transform;
        }

        private void StartSpawning()
        {
            try
            {
                // An InvalidOperationException from building the factory or from GetNextVehicle is
                // logged and ends spawning; the pool then never reaches _nrOfVehicles, so the
                // service never raises ready.
                _factory = new TrafficVehicleFactory(_vehicleDatabase, _nrOfVehicles);

                for (int i = 0; i < _nrOfVehicles; i++)
                {
                    // Null spawn data creates nothing for that slot.
                    TrafficVehicleFactory.VehicleSpawnData spawnData = _factory.GetNextVehicle();

                    if (spawnData != null)
                    {
                        _instantiateService.Create(spawnData.prefab, instance =>
                        {
                            // spawnData is declared inside the loop, so each callback captures its
                            // own entry's prefab color.
                            OnInitVehicle(instance, spawnData.color);
                        });
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                Debug.LogError($"[{this}] Error creating traffic vehicle factory: {ex.Message}");
            }
        }

        private void OnInitVehicle(GameObject trafficVehicle, Color color)
        {
            // Every vehicle starts at the holder's origin with no rotation.
            trafficVehicle.transform.SetParent(_trafficHolder);
            trafficVehicle.transform.localPosition = Vector3.zero;
            trafficVehicle.transform.localRotation = Quaternion.identity;
            // Instances without the wrapper aren't added, so the ready check below counts wrapped
            // vehicles only.
            if (trafficVehicle.TryGetComponent(out TrafficVehicleComponentWrapper trafficVehicleComponent))
            {
                trafficVehicleComponent.VehicleColor = color;
                trafficVehicleComponent.DeactivateVehicle();
                _trafficVehiclesInstances.Add(trafficVehicleComponent);
            }

            // Equality fires once, on the callback that completes the pool; with _nrOfVehicles 10,
            // the tenth wrapped vehicle triggers initialization and readiness.
            if (_trafficVehiclesInstances.Count == _nrOfVehicles)
            {
                InitializeTraffic();
                RaiseServiceReady(this);
            }
        }

        private void InitializeTraffic()
        {
            // The local player's vehicle joins the camera list before the list is copied for the
            // API.
            _clientTransforms.Add(_vehicleService.Vehicle.PlayerTransform);
            SetDensity(initialDensity);

            TrafficOptions options = new TrafficOptions()
            {
                ActiveSquaresLevel = activeSquareLevels,
                DisableWaypointsArea = disableWaypointsArea,
                DistanceToRemove = distanceToRemove,
                GreenLightTime = greenLightTime,
                InitialDensity = _initialActiveVehicles,
                LightsOn = lightsOn,
                MinDistanceToAdd = minDistanceToAdd,
                UseWaypointPriority = useWaypointPriority,
                YellowLightTime = yellowLightTime
            };

            // ToArray copies the lists, so later camera changes reach the API only through
            // UpdateApiClients.
            API.Initialize(_clientTransforms.ToArray(), _trafficVehiclesInstances.ToArray(), options);
        }

        private void SetDensity(TrafficDensity newDensity)
        {
            switch (newDensity)
            {
                case TrafficDensity.Low:
                    // Counts round up: with 10 vehicles Low gives ceil(2.0)=2 and Medium 5; with 7
                    // vehicles Low gives ceil(1.4)=2 and Medium ceil(3.5)=4.
                    _initialActiveVehicles = Mathf.CeilToInt(_nrOfVehicles * 0.2f);
                    break;
                case TrafficDensity.Medium:
                    _initialActiveVehicles = Mathf.CeilToInt(_nrOfVehicles * 0.5f);
                    break;
                case TrafficDensity.High:
                    _initialActiveVehicles = _nrOfVehicles;
                    break;
            }
            _currentDensity = newDensity;
        }

        // Reset with delay between resets
        public async void ResetTraffic()
        {
            // Being async void, callers can't await this method and don't see exceptions raised
            // after the await.
            if (_isResettingTraffic) return;

            _isResettingTraffic = true;

            for (int i = 0; i < _trafficVehiclesInstances.Count; i++)
            {
                // Only pooled vehicles whose GameObject is active are removed, each by its list
                // index.
                if (_trafficVehiclesInstances[i].gameObject.activeSelf)
                {
                    API.RemoveVehicle(i);
                }
            }

            // The flag stays set for _resetCooldownSeconds (3 by default), so calls during that
            // window return at once.
            await UniTask.Delay(TimeSpan.FromSeconds(_resetCooldownSeconds));

            _isResettingTraffic = false;
        }
    }
}
