/*
 * Stores traffic system layer masks as an asset, with single layers 8 through 12 as defaults, plus
 * an edited flag.
 */
using UnityEngine;

namespace Gley.TrafficSystem.Internal
{
    public class LayerSetup : ScriptableObject
    {
        public LayerMask roadLayers = 1 << 8;
        public LayerMask trafficLayers = 1 << 9;
        public LayerMask buildingsLayers = 1 << 10;
        public LayerMask obstaclesLayers = 1 << 11;
        public LayerMask playerLayers = 1 << 12;

        public bool edited = false;
    }
}
