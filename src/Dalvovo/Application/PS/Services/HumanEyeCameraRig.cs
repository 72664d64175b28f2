using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [Serializable]
    public class HumanEyeCameraRig : MonoBehaviour
    {
#if UNITY_EDITOR

        private void OnDrawGizmos()
        {
            SetupCameras(); // para visualizar cambios al cambiar FOV o valores

            // Visualización de la cámara MainRight
            DrawLine(_mainRightLeftEdge, Color.red);
            DrawLine(_mainRightRightEdge, Color.red);

            // Visualización de cámara Right
            DrawLine(rightRightEdge, Color.yellow);
        }

        private void DrawLine(float angleDegrees, Color color)
        {
            Vector3 origin = transform.position;

            // Convertir ángulo + offset en dirección
            float angleRad = (-angleDegrees + 90f) * Mathf.Deg2Rad;

            Vector3 dir = new Vector3(
                Mathf.Cos(angleRad),
                0f,
                Mathf.Sin(angleRad)
            );

            Vector3 lineEnd = origin + dir * 10f;

            Gizmos.color = color;
            Gizmos.DrawLine(origin, lineEnd);
        }

#endif
        [SerializeField, Range(20, 240)]
        private float _totalFOV = 240f;
        [SerializeField] private float _near = 0.1f;
        [SerializeField] private float _far = 1000f;
        private const float _MAINRIGHTSHIFTX = 2f;
        public float _RIGHTSHIFTX = 2f;

        [SerializeField]
        private List<CameraDescriptor> _cameras = new ();

        public float nearRight = .1f;

        public float rightFOV = 32.2f;

        public float rightRightEdge;
        public float rightRot = 60f;
        public float rightOffsetDegrees = 16.1f;

        [Tooltip("FOV horizontal total por cámara (en grados)")]
        [Range(30, 90)] private float _cameraFOV = 45f;
        private float _widthViewport;

        [Header("MainRight")]
        public float _mainRightOffsetDegrees;
        public float _mainRightLeftEdge;
        public float _mainRightRightEdge;
        public float _mainRightFOV;

        public float _mainRightcenterOffsetDegrees;

        public void SetupCameras()
        {
            bool isMainRight = _cameras.Any(camera => camera.role == CameraRole.MainRight);

            _cameraFOV = isMainRight ? _totalFOV / (_cameras.Count - 1) : _totalFOV / _cameras.Count;

            _widthViewport = 1f / _cameras.Count;

            for (int i = 0; i < _cameras.Count; i++)
            {
                CameraDescriptor camera = _cameras[i];


                switch (camera.role)
                {
                    case CameraRole.Left:
                        SetupCamera(camera.camera, -_cameraFOV, _cameraFOV, false, 0, new Rect(_widthViewport * i, 0, _widthViewport, 1), _near, _far);
                        break;
                    case CameraRole.Main:
                        SetupCamera(camera.camera, 0, _cameraFOV, false, 0, new Rect(_widthViewport * i, 0, _widthViewport, 1), _near, _far);
                        break;
                    case CameraRole.MainRight:
                        float halfFOVRad = _cameraFOV * Mathf.Deg2Rad * 0.5f;
                        _mainRightOffsetDegrees = Mathf.Atan(Mathf.Tan(halfFOVRad) * 2) * Mathf.Rad2Deg;

                        float shift = Mathf.Tan(_mainRightOffsetDegrees * Mathf.Deg2Rad) * camera.camera.nearClipPlane;

                        float tanHalfFov = Mathf.Tan(_cameraFOV * 0.5f * Mathf.Deg2Rad) * camera.camera.nearClipPlane;

                        _mainRightLeftEdge = Mathf.Atan((shift - tanHalfFov) / camera.camera.nearClipPlane) * Mathf.Rad2Deg;

                        _mainRightRightEdge = Mathf.Atan((shift + tanHalfFov) / camera.camera.nearClipPlane) * Mathf.Rad2Deg;

                        _mainRightFOV = _mainRightRightEdge - _mainRightLeftEdge;

                        _mainRightcenterOffsetDegrees = _mainRightOffsetDegrees - (_cameraFOV / 2 + _mainRightFOV / 2);
                        SetupCamera(camera.camera, 0, _cameraFOV, true, _mainRightOffsetDegrees, new Rect(_widthViewport * i, 0, _widthViewport, 1), _near, _far);

                        break;
                    case CameraRole.Right:
                        if (!isMainRight)
                        {
                            SetupCamera(camera.camera, _cameraFOV, _cameraFOV, false, 0, new Rect(_widthViewport * i, 0, _widthViewport, 1), _near, _far);
                        }
                        else
                        {
                            rightRot = _cameraFOV * .5f + _mainRightFOV;
                            rightOffsetDegrees = rightFOV * .5f;
                            SetupCamera(camera.camera, rightRot, rightFOV, true, rightOffsetDegrees, new Rect(_widthViewport * i, 0, _widthViewport, 1), nearRight, _far);
                        }
                        break;
                }
            }
        }

        private void SetupCamera(Camera cam, float yRotation, float horizontalFOV, bool useOffAxis, float offsetDegrees, Rect viewportRect, float near, float far)
        {
            cam.nearClipPlane = near;
            cam.farClipPlane = far;
            cam.rect = viewportRect;
            cam.transform.localRotation = Quaternion.Euler(0, yRotation, 0);

            cam.fieldOfView = Camera.HorizontalToVerticalFieldOfView(horizontalFOV, cam.aspect);
            cam.ResetProjectionMatrix();

            if (useOffAxis)
            {
                cam.projectionMatrix = GetOffAxisProjection(cam, offsetDegrees, horizontalFOV);
            }
        }

        private Matrix4x4 GetOffAxisProjection(Camera cam, float horizontalOffsetDegrees, float horizontalFOV)
        {
            float aspect = cam.aspect;
            float near = cam.nearClipPlane;
            float far = cam.farClipPlane;

            float verticalFOV = Camera.HorizontalToVerticalFieldOfView(horizontalFOV, aspect); // en grados
            float top = near * Mathf.Tan(verticalFOV * Mathf.Deg2Rad * 0.5f);
            float bottom = -top;

            float halfWidth = near * Mathf.Tan(horizontalFOV * Mathf.Deg2Rad * 0.5f);
            float left = -halfWidth;
            float right = halfWidth;

            // Aplicar desplazamiento horizontal (en ángulo)
            float offset = Mathf.Tan(horizontalOffsetDegrees * Mathf.Deg2Rad) * near;
            left += offset;
            right += offset;

            return PerspectiveOffCenter(left, right, bottom, top, near, far);
        }

        private Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
        {
            float x = 2.0f * near / (right - left);
            float y = 2.0f * near / (top - bottom);
            float a = (right + left) / (right - left);
            float b = (top + bottom) / (top - bottom);
            float c = -(far + near) / (far - near);
            float d = -(2.0f * far * near) / (far - near);
            float e = -1.0f;

            Matrix4x4 m = new Matrix4x4
            {
                [0, 0] = x,
                [0, 1] = 0,
                [0, 2] = a,
                [0, 3] = 0,
                [1, 0] = 0,
                [1, 1] = y,
                [1, 2] = b,
                [1, 3] = 0,
                [2, 0] = 0,
                [2, 1] = 0,
                [2, 2] = c,
                [2, 3] = d,
                [3, 0] = 0,
                [3, 1] = 0,
                [3, 2] = e,
                [3, 3] = 0
            };

            return m;
        }

        public void ResetProjection()
        {
            foreach (var cam in _cameras)
            {
                cam.camera.ResetProjectionMatrix();
            }
        }

        private void OnValidate()
        {
            foreach (var camera in _cameras)
            {
                camera.name = $"{camera.role}";
            }
        }
    }
}
