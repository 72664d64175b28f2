// Stand-in for UnityEngine.Camera (Unity engine): a perspective camera's view: vertical field of
// view, clip planes, viewport rect, aspect (its viewport's on a 1920x1080 display), projection
// (its own perspective until one is set), frustum corners, and the enabled cameras of active
// objects.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Mono }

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

        // An orthographic camera's half height, and the ray through a point of the display (the
        // training manager's top-down map camera).
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }

        /// <summary>Half the height of the orthographic view, in world units.</summary>
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }

        /// <summary>The ray from the camera through a display point in pixels (origin bottom left):
        /// parallel to the view for an orthographic camera, from the camera for a perspective one.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float u = 2f * (position.x / _DISPLAY_WIDTH - rect.x) / rect.width - 1f;
            float v = 2f * (position.y / _DISPLAY_HEIGHT - rect.y) / rect.height - 1f;
            var t = transform;
            if (orthographic)
                return new Ray(t.position + t.right * (u * orthographicSize * aspect) + t.up * (v * orthographicSize), t.forward);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(t.position, t.forward + t.right * (u * tan * aspect) + t.up * (v * tan));
        }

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
