/*
 * Holds the four setting assets one scenery can supply, each assignable in the inspector or
 * through its property.
 */
using System;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [Serializable]
    public class ScenesDataModifier
    {
        [SerializeField] private SpawnPointSetting _spawnPointSetting;
        public SpawnPointSetting SpawnPointSetting { get => _spawnPointSetting; set => _spawnPointSetting = value; }

        [SerializeField] private CameraSettings _cameraSettings;
        public CameraSettings CameraSettings { get => _cameraSettings; set => _cameraSettings = value; }
        [SerializeField] private AudioSettings _ambientAudioSettings;
        public AudioSettings AmbientAudioSettings { get => _ambientAudioSettings; set => _ambientAudioSettings = value; }

        [SerializeField] private LocalizationSetting _localizationSetting;
        public LocalizationSetting LocalizationSetting { get => _localizationSetting; set => _localizationSetting = value; }

        /// <summary>
        /// Fields are tested in a fixed order, and the first whose runtime type is T wins.
        /// Unassigned fields fail the is test and are skipped. With T as ScenerySettings, an
        /// assigned spawn point setting would be returned ahead of the others. If none match, null
        /// is returned.
        /// </summary>
        public T GetScenerySetting<T>() where T : ScriptableObject
        {
            if (_spawnPointSetting is T) return _spawnPointSetting as T;
            if (_cameraSettings is T) return _cameraSettings as T;
            if (_ambientAudioSettings is T) return _ambientAudioSettings as T;
            if (_localizationSetting is T) return _localizationSetting as T;
            return null; // No se encontró la instancia del tipo T
        }
    }
}
