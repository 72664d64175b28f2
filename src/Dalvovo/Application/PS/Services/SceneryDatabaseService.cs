/*
 * Keeps the scenery settings for the current scenery, starting from the session's SimulatorInfo.
 * It refills them whenever the GUI service reports a scenery change. Each refill normalises the
 * name to a TScenery member, clears the dictionary, and stores, per setting type, the scenery's
 * asset or else the DEFAULT one. Read<T> serves the result. Shutdown must run to remove the GUI
 * subscription.
 */
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.GUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    public class SceneryDatabaseService : BaseMonoService, ISceneryDatabaseService
    {
        private ISessionManager _sessionManager;
        private IGUIService _guiService;
        [SerializeField] private SceneDataSetting _scenesDataSetting;

        private string _scenery;

        [Inject]
        public void Resolve(ISessionManager sessionManager, IGUIService gUIService)
        {
            _sessionManager = sessionManager;
            _guiService = gUIService;
        }
        public override void Initialize()
        {
            string scenery = _sessionManager.SimulatorInfo.Scenery;
            Debug.Log($"{this} scenery {scenery}");
            // The first fill happens before subscribing and before RaiseServiceReady, so readers
            // waiting for readiness find settings.
            OnChangeScenery(scenery);
            _guiService.OnChangeScenery += OnChangeScenery;
            RaiseServiceReady(this);
        }
        void OnChangeScenery(string scene)
        {
            scene = scene.ToUpper();

            // Non-members, including numeric strings such as "7", become DEFAULT; this keeps
            // Enum.Parse in SceneDataSetting.GetSetting from throwing.
            if (!Enum.TryParse(scene, out SceneryParams.TScenery parsedScenery) || !Enum.IsDefined(typeof(SceneryParams.TScenery), parsedScenery))
            {
                Debug.LogWarning("No existe la escena " + scene + " definida en SceneryParams.TScenery");
                scene = SceneryParams.TScenery.DEFAULT.ToString();

            }

            _scenery = scene;
            // Clearing ensures a type the new scenery lacks does not keep the previous scenery's
            // asset.
            _settings.Clear();

            FillScenerySettings();
        }
        public void OnExerciseEndInScene()
        {
        }
        void FillScenerySettings()
        {
            AddFilteredSetting<CameraSettings>();
            AddFilteredSetting<AudioSettings>();
            AddFilteredSetting<SpawnPointSetting>();
            AddFilteredSetting<LocalizationSetting>();
        }
        private void AddFilteredSetting<T>() where T : ScenerySettings
        {
            T setting = _scenesDataSetting.GetSetting<T>(_scenery);
            // The Unity bool test is false for null or destroyed assets; if neither this scenery
            // nor DEFAULT has one, T stays absent.
            if (setting)
            {
                Write(setting);
                return;
            }
            setting = _scenesDataSetting.GetSetting<T>("DEFAULT");
            if (setting)
            {
                Write(setting);
                return;
            }
        }
        // _settings va asociado a la clase T porque se espera solo 1 por tipo
        private Dictionary<Type, ScenerySettings> _settings = new Dictionary<Type, ScenerySettings>();

        public void Write<T>(T settingOverride) where T : ScenerySettings
        {
            // Keyed by the static T, and public: an override lasts only until the next scenery
            // change clears the dictionary.
            _settings[typeof(T)] = settingOverride;
        }

        public T Read<T>() where T : ScenerySettings
        {
            var type = typeof(T);
            if (_settings == null || !_settings.ContainsKey(type))
            {
                Debug.LogWarning($" No existe setting definido para {type}");
                // Missing types yield null, so callers must check the result.
                return default;
            }
            return (T)_settings[type];
        }


        public override void Shutdown()
        {
            // Undoes the subscription from Initialize so the GUI event no longer refills this
            // instance.
            _guiService.OnChangeScenery -= OnChangeScenery;
        }
    }
}
