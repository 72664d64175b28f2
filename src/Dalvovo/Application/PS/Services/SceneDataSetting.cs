using Dalvovo.Utils;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dalvovo.Application.PS.Services
{
    [Serializable]
    [CreateAssetMenu(fileName = "ScenesDataSetting.asset", menuName = "ScriptableObjects/ScenesData Setting", order = 2000)]
    public class SceneDataSetting : ScriptableObject
    {
        [SerializeField] private SerializableDictionary<SceneryParams.TScenery, ScenesDataModifier> _settings = new SerializableDictionary<SceneryParams.TScenery, ScenesDataModifier>();

        public SerializableDictionary<SceneryParams.TScenery, ScenesDataModifier> Settings => _settings;

        /// <summary>
        /// Enum.Parse is case-sensitive and throws for names outside TScenery, so callers normalise
        /// the name first. Returns null when the scenery has no entry or its slot for T is empty.
        /// </summary>
        public T GetSetting<T>(string scenery) where T : ScenerySettings
        {
            SceneryParams.TScenery tscenery = (SceneryParams.TScenery)System.Enum.Parse(typeof(SceneryParams.TScenery), scenery);

            // Busca la configuración de la escena actual
            if (Settings.TryGetValue(tscenery, out ScenesDataModifier settings))
            {
                return settings.GetScenerySetting<T>();
            }

            // No hay una clave con la escena actual
            return default(T); // Si no hay configuración válida, retorna null
        }
    }
}
