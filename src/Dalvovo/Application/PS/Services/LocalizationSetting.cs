/*
 * Defines a scenery setting asset, created from the editor's ScriptableObjects menu, that holds a
 * list of geographic reference points. Each point ties a place name plus latitude, longitude and
 * altitude to a Vector3 position; all values are set in the inspector and read only through
 * getters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Dalvovo.Application.PS.Services
{
    [Serializable]
    [CreateAssetMenu(fileName = "LocalizationSetting", menuName = "ScriptableObjects/Localization Setting", order = 1)]
    public class LocalizationSetting : ScenerySettings
    {
        [SerializeField] private List<LocalizationData> _referencePoints = new List<LocalizationData>();
        /// <summary>
        /// Exposed as IReadOnlyList so callers using this property cannot add or remove points
        /// through it.
        /// </summary>
        public IReadOnlyList<LocalizationData> ReferencePoints => _referencePoints;
    }

    [Serializable]
    public class LocalizationData
    {
        [SerializeField] string _referencePlaceName;
        public string ReferencePlaceName => _referencePlaceName;
        [SerializeField] private double _latitude;
        public double Latitude => _latitude;
        [SerializeField] private double _longitude;
        public double Longitude => _longitude;
        [SerializeField] private double _altitude;
        public double Altitude => _altitude;

        [SerializeField]
        private Vector3 _position;
        public Vector3 Position => _position;

    }

}
