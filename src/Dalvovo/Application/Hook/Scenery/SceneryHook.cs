/*
 * Loads the scenes that make up a scenery and measures them for a top-down camera. SceneryHook
 * takes the scenery name from the injected context and collects the build scenes whose file names
 * contain it. It queues them in a fixed order and loads them one after another, each finished load
 * starting the next, then raises OnReady; Shutdown unloads them again. SceneryBoundsManager reads
 * the names in LoadedScenes, picks the scene with the largest bounding box and derives camera
 * position, terrain extent and orthographic size from it. Resolve must run before Initialize.
 */
using Cysharp.Threading.Tasks;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Services.Hook.utils;
using Dalvovo.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalvovo.Application.Managers.Logger;
using UnityEngine;
using UnityEngine.SceneManagement;
using VContainer;

namespace Dalvovo.Application.Hook.Scenery
{
    public class SceneryBoundsManager
    {
        /// <summary>
        /// Read-only result of GetTerrainDimensions: the camera position, the terrain centre, the
        /// XZ rectangle of the terrain and the values derived for an orthographic view.
        /// </summary>
        public class SceneryBounds
        {
            public Vector3 CameraPosition { get; }
            public Vector3 TerrainPosition { get; }
            public Vector2 TerrainMin { get; }
            public Vector2 TerrainMax { get; }
            public float CamHeight { get; }
            public float OrthographicSize { get; }
            public float YOffset { get; }
            public float MaxZoom { get; }

            public SceneryBounds(
                Vector3 cameraPosition,
                Vector3 terrainPosition,
                Vector2 terrainMin,
                Vector2 terrainMax,
                float camHeight,
                float orthographicSize,
                float yOffset,
                float maxZoom)
            {
                CameraPosition = cameraPosition;
                TerrainPosition = terrainPosition;
                TerrainMin = terrainMin;
                TerrainMax = terrainMax;
                CamHeight = camHeight;
                OrthographicSize = orthographicSize;
                YOffset = yOffset;
                MaxZoom = maxZoom;
            }
        }

        SceneryHook _sceneryHook = null;

        public SceneryBoundsManager(SceneryHook sceneryHook)
        {
            _sceneryHook = sceneryHook;
        }

        /// <summary>
        /// Example: bounds centred at (100, 10, 200) with size (400, 40, 800) give XZ min (-100,
        /// -200) and max (300, 600), YOffset 40, and an orthographic size and MaxZoom of 200.
        /// Returns null when no loaded scene has any renderer or terrain.
        /// </summary>
        public SceneryBoundsManager.SceneryBounds GetTerrainDimensions()
        {
            Bounds? terrainSceneBounds = CalculateTerrainSceneBounds();

            if (terrainSceneBounds == null)
            {
                Debug.LogWarning("Can not find a terrain");
                return null;
            }

            Bounds worldBounds = terrainSceneBounds.Value;
            Vector3 TerrainPosition = worldBounds.center;

            Vector2 worldMinXZ = new Vector2(
                worldBounds.center.x - worldBounds.size.x / 2f,
                worldBounds.center.z - worldBounds.size.z / 2f
            );

            Vector2 worldMaxXZ = new Vector2(
                worldBounds.center.x + worldBounds.size.x / 2f,
                worldBounds.center.z + worldBounds.size.z / 2f
            );

            // The camera is placed 50 units above the top of the terrain. For example, a top at
            // 120 gives a camera height of 170.
            float desiredCameraHeight = worldBounds.max.y + 50f;
            float terrainHeight = worldBounds.size.y;
            Vector3 cameraPosition = new Vector3(worldBounds.center.x, desiredCameraHeight, worldBounds.center.z);

            // A quarter of the Z depth, held between 20 and 625. MaxZoom below takes the same
            // quarter without the clamp, so a depth of 4000 gives size 625 but MaxZoom 1000.
            float orthographicSize = Mathf.Clamp(worldBounds.size.z / 4f, 20f, 625f);

            return new SceneryBoundsManager.SceneryBounds(
                cameraPosition,
                TerrainPosition,
                worldMinXZ,
                worldMaxXZ,
                desiredCameraHeight,
                orthographicSize,
                terrainHeight,
                worldBounds.size.z / 4f
            );
        }

        /// <summary>
        /// Builds one box per loaded scene that encloses all renderers and terrains under its root
        /// objects, and keeps the box with the largest volume. The comparison is strictly greater
        /// and starts from zero, so a tie keeps the earlier scene and a flat box with zero volume
        /// is never chosen.
        /// </summary>
        private Bounds? CalculateTerrainSceneBounds()
        {
            Bounds? bestSceneBounds = null;
            float bestSceneVolume = 0f;

            foreach (string sceneName in _sceneryHook.LoadedScenes)
            {
                Scene scene = SceneManager.GetSceneByName(sceneName);

                // Names are recorded when a load starts, so scenes that are missing or not loaded
                // yet are skipped.
                if (!scene.IsValid() || !scene.isLoaded)
                    continue;

                Bounds sceneBounds = new Bounds();
                bool boundsInitialized = false;

                foreach (var root in scene.GetRootGameObjects())
                {
                    foreach (var renderer in root.GetComponentsInChildren<Renderer>())
                    {
                        // The first bounds found become the starting box; starting from a default
                        // Bounds would also enclose the origin.
                        if (!boundsInitialized)
                        {
                            sceneBounds = renderer.bounds;
                            boundsInitialized = true;
                        }
                        else
                        {
                            sceneBounds.Encapsulate(renderer.bounds);
                        }
                    }

                    foreach (var terrain in root.GetComponentsInChildren<Terrain>())
                    {
                        Vector3 terrainSize = terrain.terrainData.size;
                        // A terrain's position is its corner and the data size extends from there,
                        // so its centre is the position plus half the size. A terrain at (0, 0, 0)
                        // sized (1000, 600, 1000) is centred at (500, 300, 500).
                        Vector3 terrainCenter = terrain.transform.position + terrainSize / 2f;
                        Bounds terrainBounds = new Bounds(terrainCenter, terrainSize);

                        if (!boundsInitialized)
                        {
                            sceneBounds = terrainBounds;
                            boundsInitialized = true;
                        }
                        else
                        {
                            sceneBounds.Encapsulate(terrainBounds);
                        }
                    }
                }

                if (boundsInitialized)
                {
                    float volume = sceneBounds.size.x * sceneBounds.size.y * sceneBounds.size.z;
                    if (volume > bestSceneVolume)
                    {
                        bestSceneVolume = volume;
                        bestSceneBounds = sceneBounds;
                    }
                }
            }
            
            return bestSceneBounds;
        }
    }

    public class SceneryHook : ISceneryHook, IHook
    {
        /// <summary>
        /// Both suffixes are searched for anywhere in the lowercased scene path, and they set the
        /// load order in QueueScenesToLoad.
        /// </summary>
        private const string _LIGHTING_SUFFIX = "_lighting";
        private const string _OC_SUFFIX = "_oc";

        public event HookReady OnReady;
        public event HookFailed OnFailed;

        private Dalvovo.Application.Services.Hook.utils.ISceneryContext _sceneryContext;
        public SceneryBoundsManager SceneryBoundsManager => _sceneryBoundsManager;
        
        /// <summary>
        /// Scene paths waiting to load, taken from the front by LoadNextScene.
        /// </summary>
        private readonly Queue<string> _scenesToLoad = new Queue<string>();
        /// <summary>
        /// Names, without folder or extension, of every scene whose load was started. The bounds
        /// manager and Shutdown read them, and only FinalizeUnload clears them.
        /// </summary>
        private readonly List<string> _loadedScenes = new List<string>();
        private SceneryBoundsManager _sceneryBoundsManager;

        public List<string> LoadedScenes => _loadedScenes;
        public string HookName => GetType().ToString();


        [Inject]
        public void Resolve(ISceneryContext sceneryContext)
        {
            _sceneryContext = sceneryContext;
        }

        public void Initialize()
        {
            // With loading disabled the hook is ready at once and no bounds manager is created, so
            // SceneryBoundsManager stays null.
            if (!_sceneryContext.LoadScenery)
            {
                OnReady?.Invoke(this);
                return;
            }

            _sceneryBoundsManager = new SceneryBoundsManager(this);
            QueueScenesToLoad();
            StartSceneLoading();
        }

        /// <summary>
        /// Order example: matches Map.unity, Map_lighting.unity, Map_oc.unity and Map_props.unity
        /// are queued as Map_oc, Map, Map_props, Map_lighting. Only the first path containing each
        /// suffix is queued; any further ones are dropped.
        /// </summary>
        private void QueueScenesToLoad()
        {
            var matchedScenes = FindScenesMatchingScenery(_sceneryContext.SceneryName);

            if (!matchedScenes.Any())
            {
                Debug.LogError("No scenes found for " + _sceneryContext.SceneryName);
                // With no matching scenes nothing is queued and OnReady is never raised, so the
                // hook reports the failure.
                OnFailed?.Invoke((int)ErrorSystem.Application, (int)ErrorType.ApplicationError, "No scenes found for " + _sceneryContext.SceneryName, "");
                return;
            }

            EnqueueFirstMatching(matchedScenes, _OC_SUFFIX);

            foreach (var scene in matchedScenes)
            {
                if (!scene.ToLowerInvariant().Contains(_LIGHTING_SUFFIX) && !scene.ToLowerInvariant().Contains(_OC_SUFFIX))
                    _scenesToLoad.Enqueue(scene);
            }

            EnqueueFirstMatching(matchedScenes, _LIGHTING_SUFFIX);
            ShowSimplifiesNames();
        }

        private List<string> FindScenesMatchingScenery(string sceneryName)
        {
            var matches = new List<string>();

            // The test is a case-insensitive substring match on the file name, so the name "Map"
            // also matches a scene called MapOld.
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
            {
                var scenePath = SceneUtility.GetScenePathByBuildIndex(i);
                var sceneFileName = Path.GetFileNameWithoutExtension(scenePath);

                if (sceneFileName.IndexOf(sceneryName, StringComparison.OrdinalIgnoreCase) >= 0)
                    matches.Add(scenePath);
            }

            return matches;
        }

        private void EnqueueFirstMatching(List<string> matchedScenes, string suffix)
        {
            var match = matchedScenes.FirstOrDefault(s => s.ToLowerInvariant().Contains(suffix));

            if (match != null)
                _scenesToLoad.Enqueue(match);
        }

        private void ShowSimplifiesNames()
        {
            // Builds a new queue so the progress bar gets the file names, still ending in .unity,
            // without emptying _scenesToLoad.
            var scenesNamesToDisplay = new Queue<string>(_scenesToLoad.Select(scene =>
            {
                return scene.Split('/').Last();
            }));

            IProgressBarElement.onShowProgressBar?.Invoke(scenesNamesToDisplay);
        }

        private void StartSceneLoading()
        {
            // Subscribing before the first load starts ensures its completion is not missed.
            SceneManager.sceneLoaded += OnSceneLoaded;
            LoadNextScene(_sceneryContext.LoadMode);
        }

        private void LoadNextScene(LoadSceneMode mode)
        {
            if (_scenesToLoad.Count == 0)
                return;

            var scenePath = _scenesToLoad.Dequeue();
            var sceneName = ExtractSceneName(scenePath);
            _loadedScenes.Add(sceneName);

            SceneManager.LoadSceneAsync(sceneName, mode);
        }

        private string ExtractSceneName(string scenePath)
        {
            // For example, Assets/Scenes/Map_oc.unity becomes Map_oc.
            var parts = scenePath.Contains("/") ? scenePath.Split('/').Last() : scenePath;
            return parts.Replace(".unity", "");
        }

        /// <summary>
        /// Any scene that finishes loading while the hook is subscribed advances the queue. After
        /// the first scene, the rest load additively so earlier ones stay open.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            IProgressBarElement.onProcessFinished?.Invoke(0);

            if (_scenesToLoad.Count > 0)
            {
                LoadNextScene(LoadSceneMode.Additive);
                return;
            }

            FinalizeSceneLoading();
        }

        /// <summary>
        /// Runs once the queue is empty. It unsubscribes so later scene loads no longer drive the
        /// hook, frees unused memory and signals that the hook is ready.
        /// </summary>
        private void FinalizeSceneLoading()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            GC.Collect();
            Resources.UnloadUnusedAssets();

            OnReady?.Invoke(this);
        }

        /// <summary>
        /// A static helper that does not use the hook's state. It returns build-settings paths
        /// containing the scenery name, compared case-sensitively against the full path.
        /// </summary>
        public static List<string> GetScenes(string sceneryName)
        {
            var scenes = new List<string>();

            for (var i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
            {
                var scenePath = SceneUtility.GetScenePathByBuildIndex(i);
                if (scenePath.Contains(sceneryName) && !scenes.Contains(sceneryName))
                {
                    scenes.Add(scenePath);
                }
            }

            return scenes;
        }

        /// <summary>
        /// Counts down from the number of recorded scenes. A scene lowers the count at once when it
        /// is skipped or no unload operation is returned, otherwise when its unload completes; the
        /// last decrement runs FinalizeUnload once. With three scenes, one of them the active
        /// scene, the count goes from 3 to 2 at once and to 0 after both unloads finish. The active
        /// scene is never unloaded here.
        /// </summary>
        public void Shutdown()
        {
            int remaining = _loadedScenes.Count;

            // Loops over a copy, so FinalizeUnload clearing the list partway through cannot
            // disturb the loop.
            foreach (var sceneName in _loadedScenes.ToList())
            {
                var scene = SceneManager.GetSceneByName(sceneName);
                
                if (!scene.IsValid() || !scene.isLoaded || scene == SceneManager.GetActiveScene())
                {
                    if (--remaining == 0) FinalizeUnload();
                    continue;
                }

                var op = SceneManager.UnloadSceneAsync(scene);
                
                if(op != null)
                    op.completed += _ => { if (--remaining == 0) FinalizeUnload(); };
                else
                    if (--remaining == 0) FinalizeUnload();
            }
        }

        /// <summary>
        /// Forgets the recorded scenes before releasing assets, so a later Initialize starts from
        /// an empty list.
        /// </summary>
        private void FinalizeUnload()
        {
            _loadedScenes.Clear();
            
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
