// Stand-in for UnityEngine.Camera (Unity engine): a perspective camera's view: vertical field of
// view, clip planes, viewport rect, aspect (its viewport's on a 1920x1080 display), projection
// (its own perspective until one is set), frustum corners, and the enabled cameras of active
// objects.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Left, Right, Mono }

        private const float _DISPLAY_WIDTH = 1920f;
        private const float _DISPLAY_HEIGHT = 1080f;
        private Matrix4x4? _projection;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        // Simulation cameras: an aspect once set is kept (as Unity keeps it until ResetAspect),
        // else its viewport's; and the horizontal field of view of a vertical one.
        private float? _aspect;

        public float aspect
        {
            get => _aspect ?? _DISPLAY_WIDTH * rect.width / (_DISPLAY_HEIGHT * rect.height);
            set => _aspect = value;
        }

        public static float VerticalToHorizontalFieldOfView(float verticalFieldOfView, float aspectRatio)
            => 2f * Mathf.Atan(Mathf.Tan(verticalFieldOfView * 0.5f * Mathf.Deg2Rad) * aspectRatio) * Mathf.Rad2Deg;

        public Matrix4x4 projectionMatrix
        {
            get => _projection ?? Perspective();
            set => _projection = value;
        }

        public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();

        public static float HorizontalToVerticalFieldOfView(float horizontalFieldOfView, float aspectRatio)
            => 2f * Mathf.Atan(Mathf.Tan(horizontalFieldOfView * 0.5f * Mathf.Deg2Rad) / aspectRatio) * Mathf.Rad2Deg;

        public void ResetProjectionMatrix() => _projection = null;

        /// <summary>
        /// The corners of the viewport part at distance z, in the camera's own axes: bottom left,
        /// top left, top right, bottom right.
        /// </summary>
        public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] outCorners)
        {
            var p = projectionMatrix;
            Vector3 Corner(float u, float v)
                => new Vector3(z * (2f * u - 1f + p[0, 2]) / p[0, 0], z * (2f * v - 1f + p[1, 2]) / p[1, 1], z);
            outCorners[0] = Corner(viewport.x, viewport.y);
            outCorners[1] = Corner(viewport.x, viewport.y + viewport.height);
            outCorners[2] = Corner(viewport.x + viewport.width, viewport.y + viewport.height);
            outCorners[3] = Corner(viewport.x + viewport.width, viewport.y);
        }

        private Matrix4x4 Perspective()
        {
            float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Matrix4x4
            {
                [0, 0] = f / aspect,
                [1, 1] = f,
                [2, 2] = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane),
                [2, 3] = -2f * farClipPlane * nearClipPlane / (farClipPlane - nearClipPlane),
                [3, 2] = -1f,
            };
        }
    }
}
