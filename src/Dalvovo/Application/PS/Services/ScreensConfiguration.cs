/*
 * Serializable settings shared by all screens: resolution, the logic camera's horizontal FOV
 * limited to 20 to 180 in the inspector, near and far clip planes, and one ScreenConfiguration per
 * screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Structure Screen position (left,center and right)
    /// </summary>
    [Serializable]
    public class ScreensConfiguration
    {
        [SerializeField]
        private Vector2 _resolution = new Vector2(1920, 1080);

        public Vector2 Resolution
        {
            get => _resolution;
        }

        [Range(20, 180)] [SerializeField]
        private float _logicCameraHFOV = 60;

        [SerializeField] private float _near = 0.1f;

        public float Near { get => _near; }

        [SerializeField] private float _far = 2000;
        
        public float Far { get => _far; }

        public float LogicCameraHFOV { get => _logicCameraHFOV; }

        /// <summary>
        /// A public field, so unlike the getter-only settings the list can be changed at runtime.
        /// </summary>
        [SerializeField]
        public List<ScreenConfiguration> screenConfigurations = new List<ScreenConfiguration>();
    }
}
