/*
 * Builds the per-type scenery settings for a networked session. On Initialize, the scenery name
 * from the session's NetSimulatorInfo is normalised to a TScenery name. For each of the four
 * setting types, the asset for that scenery, or failing that for DEFAULT, is stored in a
 * dictionary keyed by type. Read<T> serves those entries. The object survives scene loads and
 * announces readiness only after the dictionary is filled.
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
    public class NetSceneryService : BaseMonoService, ISceneryDatabaseService
    {
        private ISessionManager _sessionManager;

        [SerializeField] private SceneDataSetting _scenesDataSetting;

        private string _scenery;

        [Inject]
        public void Resolve(ISessionManager sessionManager)
        {
            _sessionManager = sessionManager;
        }
        public override void Initialize()
        {
            DontDestroyOnLoad(this);
            // Filling must come before RaiseServiceReady so that code waiting for readiness can
            // Read settings straight away.
            OnChangeScenery(_sessionManager.NetSimulatorInfo.Scenery);
            RaiseServiceReady(this);
        }
        public override void Shutdown()
        {
        }
        void OnChangeScenery(string scene)
        {
            // TryParse is called without ignoreCase, so "navacerrada" only matches NAVACERRADA
            // after upper-casing; scene must be non-null here.
            scene = scene.ToUpper();

            // IsDefined is needed because TryParse also accepts numbers: "7" parses but names no
            // member, so it falls back to DEFAULT. A defined name also keeps
            // SceneDataSetting.GetSetting, which uses Enum.Parse, from throwing.
            if (!Enum.TryParse(scene, out SceneryParams.TScenery parsedScenery) || !Enum.IsDefined(typeof(SceneryParams.TScenery), parsedScenery))
            {
                Debug.LogWarning("No existe la escena " + scene + " definida en SceneryParams.TScenery");
                scene = SceneryParams.TScenery.DEFAULT.ToString();

            }

            _scenery = scene;
            // Clearing first drops any entry from an earlier scenery for a type the new one cannot
            // supply.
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
            // Unity's bool conversion is false for null or destroyed assets, so a missing
            // per-scenery entry falls through to DEFAULT; if both are missing, nothing is written
            // for T.
            if (setting)
            {
                Write(setting);
                return;
            }
            setting = _scenesDataSetting.GetSetting<T>(SceneryParams.TScenery.DEFAULT.ToString());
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
            // The key is the static type argument, so Write<ScenerySettings>(camera) would store
            // under ScenerySettings, not CameraSettings.
            _settings[typeof(T)] = settingOverride;
        }

        public T Read<T>() where T : ScenerySettings
        {
            var type = typeof(T);
            if (_settings == null || !_settings.ContainsKey(type))
            {
                Debug.LogWarning($" No existe setting definido para {type}");
                // Returns null for any type that neither the scenery nor DEFAULT supplied.
                return default;
            }
            return (T)_settings[type];
        }
    }
}
