/*
 * Plays back a replay file whose header ReplayManager has already read. Initialize subscribes to
 * spawned objects and reads the session and timing data. It then loads static objects; each object
 * spawned this way builds a ReplayPlayerController that reads its own section from the shared
 * reader. After that it raises ready and starts the playback loop. The loop plays one frame per
 * fixed update and either wraps to frame 1 or pauses and raises OnEndReplay at the end. Shutdown
 * unsubscribes, stops and closes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Product;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Services
{
    public partial class ReplayService : BaseMonoService, IReplayService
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
                _instantiateService.OnReplayGameObjectSpawned += OnGameObjectSpawned;
                // Reads the session and time fields (ReplayManager has read the header) before
                // spawned objects read their own sections, then plays from the first frame. The spawn
                // subscription is made first so that objects spawned during LoadStaticObjects are
                // caught.
                LoadReplayData();
                RaiseServiceReady(this);
                StartPlay();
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
            _instantiateService.OnReplayGameObjectSpawned -= OnGameObjectSpawned;
            StopReplay();
            // The file is closed after playback stops.
            _replayFileManager.CloseReplayFile();
        }
        

        private void LoadReplayData()
        {
            // Reads from the shared reader in the order WriteInitialData wrote: session, then
            // timing and last index, then objects.
            var reader = _replayFileManager.GetReplayDataReader();
            LoadSessionInfo(reader);
            // This must be set before LoadStaticObjects, because each spawn passes it to its
            // controller.
            _lastReplayIndex = LoadTime(reader);
            LoadStaticObjects();
        }

        private int _lastReplayIndex;

        private void OnGameObjectSpawned(GameObject go)
        {
            
            // The controller reads immediately, so objects must spawn in the order their sections
            // appear in the file.
            _replayPlayerControllers.Add(new ReplayPlayerController(go, _objectResolver, _replayFileManager.GetReplayDataReader(),
                _lastReplayIndex));
        }

        public void StartPlay() => PlayAsync().Forget();
        
        private async UniTaskVoid PlayAsync()
        {
            Debug.Log($"[{this}] Start Replay");
            // Frames 1 to LastIndex are played, as recording numbered them. A pause leaves the
            // loop at its frame, and Play starts it again from there.
            _isPlaying = true;
            while (true)
            {
                PlayFrame(_currentIndex);
                await UniTask.WaitForFixedUpdate();
                // Status is checked after the wait, so a pause or stop ends the loop without
                // advancing the frame.
                if (Status != MODE.PLAY) break;
                // Example: with a last index of 500, frames 1 to 500 play, and 500 wraps to 1 when
                // looping is on.
                if (_currentIndex < _lastReplayIndex) _currentIndex++;
                else if (EnableLoop) _currentIndex = 1;
                else
                {
                    Status = MODE.PAUSE;
                    OnEndReplay?.Invoke();
                    break;
                }
            }
            _isPlaying = false;
        }
        
        /// <summary>
        /// ReplayManager has read the header already. The session recorded (scenery, vehicle,
        /// spawn point, as RecordService.WriteSessionInfo writes them) becomes the replay's session.
        /// </summary>
        private void LoadSessionInfo(BinaryReader binaryReader)
        {
            // Reads two strings and an Int32 and starts the session in SimulatorMode.Default.
            _sessionManager.Initialize(SimulatorMode.Default, new SessionInfo
            {
                scenery = binaryReader.ReadString(), vehicle = binaryReader.ReadString(), spawnPoint = binaryReader.ReadInt32()
            });
        }

        private void LoadStaticObjects()
        {
            // Hands the same shared reader to the loader, so the objects it spawns read their
            // sections in sequence.
            InstantiateObjectFromSceneryAndVehicles.LoadFromReader(_replayFileManager.GetReplayDataReader());
        }

        private int LoadTime(BinaryReader binaryReader)
        {
            _recordedFixedDeltaTime = binaryReader.ReadSingle();
            RealtimeRecorded = binaryReader.ReadSingle();
            
            Debug.Log($"[{this}] FixedDeltaTime {_recordedFixedDeltaTime}");
            Debug.Log($"[{this}] RealTimeSinceStartup {RealtimeRecorded}");

            // The Int32 after the two floats is the last frame index written by
            // WriteLastReplayIndex.
            return binaryReader.ReadInt32();
        }
    }
}
