using System;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Asset holding the screen layout used to build the simulation cameras.
    /// </summary>
    [Serializable, CreateAssetMenu(fileName = "LogicCameraSettings", menuName = "ScriptableObjects/LogicCameraSettings", order = 1)]
    public class LogicCameraSettings : ScriptableObject
    {

        [SerializeField]
        private ScreensConfiguration _screensConfiguration;

        public ScreensConfiguration ScreensConfiguration
        { get => _screensConfiguration; }
    }
}
