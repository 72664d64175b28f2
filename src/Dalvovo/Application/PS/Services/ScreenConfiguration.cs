/*
 * Serializable per-screen settings: the screen's position plus optional overrides for camera
 * position, rotation, horizontal FOV and projection skew. Each override pairs a flag with a value,
 * and SimulationCamera reads the value only when its flag is set; the fields are edited in the
 * inspector and exposed read-only through getters.
 */
using System;
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Structure Screen position (left,center and right)
    /// </summary>
    [Serializable]
    public class ScreenConfiguration
    {
        [SerializeField]
        private ScreenPosition _screenPos;

        public ScreenPosition ScreenPos
        {
            get => _screenPos;
        }

        /// <summary>
        /// Override Structure
        /// </summary>
        [SerializeField]
        private OverrideConfiguration _overrideConfiguration;

        public OverrideConfiguration OverrideConfig
        {
            get => _overrideConfiguration;
        }

        [Serializable]
        public class OverrideConfiguration
        {
            [Header("Position")]
            [SerializeField]
            private bool _positionOverride = false;

            /// <summary>
            /// Local position that replaces the camera's position under its parent when
            /// PositionOverride is set.
            /// </summary>
            [SerializeField]
            private Vector3 _position = Vector3.zero;

            public bool PositionOverride
            {
                get => _positionOverride;
            }

            public Vector3 Position
            {
                get => _position;
            }

            [Header("Rotation")]
            [SerializeField]
            private bool _rotationOverride = false;

            /// <summary>
            /// Euler angles in degrees, applied as the whole local rotation, which replaces the
            /// computed yaw.
            /// </summary>
            [SerializeField]
            private Vector3 _rotation = Vector3.zero;

            public bool RotationOverride
            {
                get => _rotationOverride;
            }

            public Vector3 Rotation
            {
                get => _rotation;
            }

            [Header("FOV")]
            [SerializeField]
            private bool _fovOverride = false;

            /// <summary>
            /// Horizontal degrees, limited to 5 to 120 in the inspector; converted to a vertical
            /// FOV with the camera's aspect when applied.
            /// </summary>
            [SerializeField, Range(5.0f, 120.0f)]
            private float _hFov = 60.0f; // Horizontal Field of View (FOV) for the camera

            public bool FovOverride
            {
                get => _fovOverride;
            }

            public float HFov
            {
                get => _hFov;
            }

            [Header("Frustum")]
            [SerializeField]
            private bool _frustumOverride = false;

            /// <summary>
            /// Written straight into projection matrix entries [0,2] and [1,2], the off-center
            /// terms; both being zero resets the projection instead.
            /// </summary>
            [SerializeField]
            private float _horizontalFrustum;

            [SerializeField] 
            private float _verticalFrustum;

            public bool FrustumOverride
            {
                get => _frustumOverride;
            }

            public float HorizontalFrustum
            {
                get => _horizontalFrustum;
            }

            public float VerticalFrustum
            {
                get => _verticalFrustum;
            }
        }
    }
}
