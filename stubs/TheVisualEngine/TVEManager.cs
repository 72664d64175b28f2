// Stand-in for TheVisualEngine.TVEManager (The Visual Engine vegetation): the scene's manager
// with the global atmosphere values (snow overlay, wetness) and the wind motion it feeds to the
// vegetation. Nothing is rendered: the values are kept.
using System;
using UnityEngine;

namespace TheVisualEngine
{
    public class TVEManager : MonoBehaviour
    {
        private static TVEManager _instance;

        /// <summary>The live manager of the scene (null when there is none).</summary>
        public static TVEManager Instance
        {
            get
            {
                if (_instance == null) _instance = FindAnyObjectByType<TVEManager>();
                return _instance;
            }
        }

        public TVEGlobalAtmoData globalAtmoData = new TVEGlobalAtmoData();
        public float motionControl;

        private void Awake() => _instance = this;

        private void OnDestroy()
        {
            if (_instance == this) _instance = null;
        }
    }

    [Serializable]
    public class TVEGlobalAtmoData
    {
        public float overlayIntensity;
        public float wetnessIntensity;
    }
}
