using System;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Product;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Plays back the loaded replay, one recorded frame per FixedUpdate.
    /// </summary>
    public class ReplayService : BaseMonoService, IReplayService
    {
        private IReplayFileManager _replayFileManager;
        private IFlowManager _flowManager;
        private ISessionManager _sessionManager;
        private IProductManager _productManager;
        private IInstantiateService _instantiateService;
        private IObjectResolver _objectResolver;
        
        public event Action OnEndReplay;

        [Inject]
        public void Resolve(IReplayFileManager replayFileManager, ISessionManager sessionManager,
            IProductManager productManager, IFlowManager flowManager,IInstantiateService instantiateService,IObjectResolver objectResolver)
        {
            _replayFileManager = replayFileManager;
            _flowManager = flowManager;
            _sessionManager = sessionManager;
            _productManager = productManager;
            _instantiateService = instantiateService;
            _objectResolver = objectResolver;
        }

        private List<ReplayPlayerController> _replayPlayerControllers = new List<ReplayPlayerController>();
        
        public override void Initialize()
        {
            try
            {
                _instantiateService.OnRegistryGameObjectSpawned += OnGameObjectSpawned;
                // Reads the header before spawned objects read their own sections. The spawn
                // subscription is made first so that objects spawned during LoadStaticObjects are
                // caught.
                LoadReplayData();
                RaiseServiceReady(this);
            }
            catch (Exception e)
            {
                IsServiceReady = false;
                Debug.LogException(e);
                RaiseServiceFailed(ErrorSystem.Application, ErrorType.Unknown, e.Message, e.StackTrace);
            }
        }

        public override void Shutdown()
        {
            _instantiateService.OnRegistryGameObjectSpawned -= OnGameObjectSpawned;
            _replayFileManager.CloseReplayFile();
        }
        

        private void LoadReplayData()
        {
            var reader = _replayFileManager.GetReplayDataReader();
            LoadHeader(reader);
            LoadSessionInfo(reader);
            _lastReplayIndex = LoadTime(reader);
            LoadStaticObjects();
        }

        private int _lastReplayIndex;

        private void OnGameObjectSpawned(GameObject go)
        {
            
            // Spawn order must match the order the object sections were saved in, because all
            // objects read from the same reader.
            var manager = new ReplayPlayerController(go, _objectResolver, _replayFileManager.GetReplayDataReader(),
                _lastReplayIndex);
            _replayPlayerControllers.Add(manager);
        }

        public void StartPlay() => CAR_StartPlay().Forget();
        
        private async UniTaskVoid CAR_StartPlay()
        {
            Log("Start Replay");
            // Indices 0 to count−1 are played, while recording wrote frames 1 to count.
            for (var i = 0; i < _lastReplayIndex; i++)
            {
                for (var j = 0; j < _replayPlayerControllers.Count; j++)
                {
                    _replayPlayerControllers[j].Play(i);
                }
                // One frame per fixed step reproduces the recorded speed only if fixedDeltaTime
                // matches the value in the file.
                await UniTask.WaitForFixedUpdate();
            }
            OnEndReplay?.Invoke();
        }
        
        private void LoadHeader(BinaryReader binaryReader)
        {
            // Reads the same layout that RecordService.WriteHeader writes.
            if (binaryReader.ReadInt32() != -1) Debug.LogWarning("");
            binaryReader.ReadString(); //date
            binaryReader.ReadString(); //time
        }

        /// <summary>
        /// Session info is not read here, so the next read starts at the time fields that come
        /// after it.
        /// </summary>
        private void LoadSessionInfo(BinaryReader binaryReader)
        {
        }

        private void LoadStaticObjects()
        {
            InstantiateObjectFromSceneryAndVehicles.LoadFromReader(_replayFileManager.GetReplayDataReader());
        }

        private int LoadTime(BinaryReader binaryReader)
        {
            var fixedDeltaTime = binaryReader.ReadSingle();
            var realtimeSinceStartup = binaryReader.ReadSingle();
            
            Debug.Log($"[{this}] FixedDeltaTime {fixedDeltaTime}");
            Debug.Log($"[{this}] RealTimeSinceStartup {realtimeSinceStartup}");

            // This is the last frame index, written after the two floats.
            return binaryReader.ReadInt32();
        }
    }
}
