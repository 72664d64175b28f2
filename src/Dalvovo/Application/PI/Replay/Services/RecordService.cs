/*
 * Records every GameObject registered for replay while the simulation runs, and writes the result
 * to a binary file. Objects arrive through the instantiate service's spawn event or from a scene
 * scan at start, and each one gets one RecordController. StartRecording checks the flow state and
 * folder size, then starts every controller. FixedUpdate then numbers physics steps and asks each
 * controller to record them, until StopRecording is called or the time limit is hit. StopRecording
 * builds the file in memory (header, session, timing, last frame index, each controller's data,
 * end marker) and writes it asynchronously to a timestamped file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Product;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PI.Replay.Services;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Utils;
using UnityEngine;
using VContainer;
using Object = UnityEngine.Object;

namespace Dalvovo.Application.PI.Replay.Services
{
    public class RecordService : BaseMonoService, IRecordService
    {
        /// <summary>
        /// List order is the order in which controllers write their sections to the file, and so
        /// the order in which playback must spawn objects.
        /// </summary>
        private readonly List<RecordController> _recordControllers = new List<RecordController>();
        private IGUIService _gUIService;
        private ISessionManager _sessionManager;
        private IProductManager _productManager;
        private IFlowManager _flowManager;
        private IInstantiateService _instantiateService;
        private IObjectResolver _objectResolver;

        /// <summary>
        /// Guards against duplicate controllers when the scene scan and a spawn event report the
        /// same object.
        /// </summary>
        private HashSet<GameObject> _recordGameObjects = new HashSet<GameObject>();

        public event Action OnStartRecord;
        public event Action OnStopRecord;

        public ServicesReplay servicesReplay;
        private int _frameIndex;
        private bool _debugMode;

        /// <summary>
        /// Time.time at the start of recording. It is used for the duration limit and for the
        /// recorded duration.
        /// </summary>
        private float _realtimeStart;
        /// <summary>
        /// Elapsed seconds at stop, written to the file by WriteTime.
        /// </summary>
        private float _realtimeRecorded;

        /// <summary>
        /// Static so that the static CreateFilePath can read it; it is set in Initialize.
        /// </summary>
        private static string _replayFolder;

        public bool IsRecording { get; private set; }
        
        [Inject]
        public void Resolve(ISessionManager sessionManager, IProductManager productManager, IFlowManager flowManager,
            IInstantiateService instantiateService, IGUIService gUIService, IObjectResolver objectResolver)
        {
            _sessionManager = sessionManager;
            _productManager = productManager;
            _flowManager = flowManager;
            _instantiateService = instantiateService;
            _objectResolver = objectResolver;
            _gUIService = gUIService;
        }  

        public override void Initialize()
        {
            try
            {
                // Cuts dataPath after its last slash and appends Replays. For example,
                // /game/App_Data becomes /game/ and then /game/Replays, so the folder sits beside
                // the data folder.
                _replayFolder = Path.Combine(
                    UnityEngine.Application.dataPath.Substring(0, UnityEngine.Application.dataPath.LastIndexOf('/') + 1), "Replays");

                // Subscribe to RecorderObject creation events
                _instantiateService.OnReplayGameObjectSpawned += OnReplayGameObjectSpawn;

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
            // Unsubscribe from events
            _instantiateService.OnReplayGameObjectSpawned -= OnReplayGameObjectSpawn;

            // Stopping here also starts the save, so an active recording is still written on
            // shutdown.
            if (IsRecording)
                StopRecording();

            IsRecording = false;
        }

        private void LoadSceneReplayObjects()
        {
            // Sort mode None returns the objects unordered. Only objects registered for the Replay
            // registry are passed on, and the set filters out those already known.
            var objectsInScenes = FindObjectsByType<RegistrableIdentity>(FindObjectsSortMode.None);

            foreach (var objectsInSceneRegistry in objectsInScenes)
                if (objectsInSceneRegistry.IsRegisteredOnType(RegistryType.Replay))
                    OnReplayGameObjectSpawn(objectsInSceneRegistry.gameObject);
        }

        private void OnReplayGameObjectSpawn(GameObject go)
        {
            // Each spawned object gets its own controller, once. An object spawned during a
            // recording joins it straight away.
            if (!_recordGameObjects.Add(go))
                return;
            var recorderController = new RecordController(go, _objectResolver);
            _recordControllers.Add(recorderController);

            if (IsRecording)
                recorderController.StartRecording();
        }

        public void StartRecording()
        {
            // Returns silently outside the Simulation state, before the service is ready, or while
            // already recording.
            if (_flowManager.CurrentState != WorkflowState.Simulation || !IsServiceReady || IsRecording)
                return;

            // The size check may wait on a popup, so it runs fire-and-forget and StartRecording
            // returns at once.
            CheckReplayFolderSizeAndStartRecording().Forget();
        }

        private async UniTaskVoid CheckReplayFolderSizeAndStartRecording()
        {

            if (!await CheckReplayFolderSize())
                return;

            StartRecordingProcess();
        }

        private async UniTask<bool> CheckReplayFolderSize()
        {
            // A limit of 0 disables the folder size check.
            if (_productManager.Info.ReplaySettings.MaximunSizeFolder == 0)
                return  true;

            var folderSize = DirectoryUtils.GetDirectorySizeInGB(_replayFolder);

            // Example: with a limit of 5 and a folder of 6.3 GB, the popup shows 6.30 GB.
            if (folderSize <= _productManager.Info.ReplaySettings.MaximunSizeFolder)
                return true;

            var popUpData = new PopUpData();
            var message =
                $"The folder \"{_replayFolder}\" is using {folderSize:F2} GB of space. Consider cleaning up old replays to free some memory.";
            var accept = false;
            popUpData.Initialize("Replay Folder Size Alert", message, BUTTON_FLAGS.ACCEPT, false, 0,
                () => { accept = true; });
            _gUIService.ShowPopUp(popUpData);

            // Waits frame by frame until the popup's accept callback runs. The result is therefore
            // always true, so the popup delays recording but does not cancel it.
            await UniTask.WaitUntil(() =>accept);
            return accept;
        }

        private void StartRecordingProcess()
        {
            Debug.Log($"[{this}] Start Recording");

            _realtimeStart = Time.time;
            _frameIndex = 0;
            // The scene is scanned at each start because SaveReplayFile clears every controller
            // after the previous recording.
            LoadSceneReplayObjects();

            foreach (var recordController in _recordControllers)
                recordController.StartRecording();

            // The flag is set only after the controllers have started, so FixedUpdate does not
            // record a frame before they are ready.
            IsRecording = true;
            OnStartRecord?.Invoke();
        }

        private void FixedUpdate()
        {
            if (!IsRecording)
                return;

            // Check maximum recording time
            if (Time.time - _realtimeStart >= _productManager.Info.ReplaySettings.MaximunTimeRecording)
            {
                StopRecording();
                ShowTimeExceededWarning();
                return;
            }

            // Frame indices start at 1 in every recording. The last value is written as the last
            // frame index of the replay.
            ++_frameIndex;
            foreach (var recordController in _recordControllers)
            {
                // Called once per physics step, which is why WriteTime stores fixedDeltaTime for
                // playback.
                recordController.Record(_frameIndex);
            }
        }

        private void ShowTimeExceededWarning()
        {
            // Floors to whole minutes: 1800 gives 30, and 150 gives 2.
            var minutes = Mathf.FloorToInt((float)_productManager.Info.ReplaySettings.MaximunTimeRecording / 60f);
            var message =
                $"The maximum recording time of {minutes} minutes has been exceeded. Recording will now stop automatically.";
            ShowWarning("Recording Time Limit Reached", message);
        }

        private void ShowWarning(string title, string message)
        {
            var popUpData = new PopUpData();
            popUpData.Initialize(title, message, BUTTON_FLAGS.ACCEPT, false, 0);
            _gUIService.ShowPopUp(popUpData);
        }

        public void StopRecording()
        {
            if (!IsRecording)
                return;

            Debug.Log($"[{this}] Stop Recording");

            // Captured before the save starts, because WriteTime reads it.
            _realtimeRecorded = Time.time - _realtimeStart;

            foreach (var recordController in _recordControllers)
                recordController.StopRecording();

            // The async method runs synchronously up to its first await. The whole file is
            // therefore built and the controllers cleared before IsRecording turns false and
            // OnStopRecord fires.
            SaveReplayFile().Forget();

            IsRecording = false;
            OnStopRecord?.Invoke();
        }

        private async UniTaskVoid SaveReplayFile()
        {
            // The path and timestamp are taken on the main thread, before the work switches to the
            // thread pool.
            var filePath = CreateFilePath();

            try
            {
                using (var memoryStream = new MemoryStream())
                using (var binaryWriter = new BinaryWriter(memoryStream))
                {
                    // Layout: -1, date and time strings; scenery, vehicle and spawn point;
                    // fixedDeltaTime and duration as floats; last frame index as Int32; then each
                    // controller's section and the end marker. ReplayManager and ReplayService
                    // read it back in this order.
                    WriteInitialData(binaryWriter);

                    foreach (var recordController in _recordControllers)
                        recordController.SaveToBinary(binaryWriter);

                    // Clearing drops every tracked object, so the next recording must discover
                    // objects again.
                    _recordControllers.Clear();
                    _recordGameObjects.Clear();

                    binaryWriter.Write(ReplayResolver.EndOfFile); //Data debug check
                    binaryWriter.Flush();

                    // Switch to thread pool for heavy file I/O operation
                    await UniTask.SwitchToThreadPool();
                    // ToArray copies the buffer, and the file is written from the thread pool so
                    // the main thread is not blocked.
                    await File.WriteAllBytesAsync(filePath, memoryStream.ToArray());

                    // Switch back to main thread for Unity API calls
                    await UniTask.SwitchToMainThread();

                    Debug.Log($"[{this}] Replay file saved successfully to {filePath}");
                }
            }
            catch (Exception ex)
            {
                Debug.LogError($"[{this}] Failed to save replay file at {filePath}: {ex.Message}");
            }
        }


        private static string CreateFilePath()
        {
            if (!Directory.Exists(_replayFolder))
                Directory.CreateDirectory(_replayFolder);

            // The timestamp has second resolution, for example Replay_20240102_030405.bin.
            var timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            return Path.Combine(_replayFolder, "Replay_" + timestamp + ".bin");
        }

        private void WriteInitialData(BinaryWriter binaryWriter)
        {
            WriteHeader(binaryWriter);
            WriteSessionInfo(binaryWriter);
            WriteTime(binaryWriter);
            WriteLastReplayIndex(binaryWriter);
        }

        private void WriteLastReplayIndex(BinaryWriter binaryWriter) =>
            binaryWriter.Write(_frameIndex);

        private void WriteHeader(BinaryWriter binaryWriter)
        {
            // This marker is checked by ReplayManager.ReadHeader.
            binaryWriter.Write(-1);
            binaryWriter.Write(DateTime.Now.ToString("dd/MM/yyyy"));
            binaryWriter.Write(DateTime.Now.ToString("HH:mm"));
        }

        private void WriteTime(BinaryWriter binaryWriter)
        {
            // Both values are written as floats, and ReplayService.LoadTime reads them back with
            // ReadSingle.
            binaryWriter.Write(Time.fixedDeltaTime);
            binaryWriter.Write(_realtimeRecorded);
        }

        private void WriteSessionInfo(BinaryWriter binaryWriter)
        {
            // The written order (scenery, vehicle, spawn point) is read back by
            // ReplayService.LoadSessionInfo.
            binaryWriter.Write(_sessionManager.SimulatorInfo.Scenery);
            binaryWriter.Write(_sessionManager.SimulatorInfo.Vehicle);
            binaryWriter.Write(_sessionManager.SimulatorInfo.SpawnPoint);
        }
    }
}
