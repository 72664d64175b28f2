using Dalvovo.Application.Hook.Scenery;
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.TM.Services
{
    /// <summary>
    /// The exercise editor's top-down orthographic map camera. It is framed on the scenery when
    /// the scenery's bounds are known (its serialized framing otherwise), pans with the cursor
    /// and zooms towards the cursor between MinZoom and MaxZoom; it goes with the editor.
    /// </summary>
    public class TMCameraService : BaseMonoService, ITMCameraService
    {
        [SerializeField] private Camera _camera;
        [SerializeField] private float _minZoom = 20f;
        [SerializeField] private float _maxZoom = 200f;
        /// <summary>
        /// Change of the orthographic size per unit of scroll.
        /// </summary>
        [SerializeField] private float _zoomStep = 10f;

        private ISceneryHook _sceneryHook;
        private Vector3 _lastMousePosition;

        public Camera Camera => _camera;
        public float MinZoom => _minZoom;
        public float MaxZoom => _maxZoom;

        [Inject]
        public void Resolve(ISceneryHook sceneryHook)
        {
            _sceneryHook = sceneryHook;
        }

        public override void Initialize()
        {
            var bounds = _sceneryHook.SceneryBoundsManager?.GetTerrainDimensions();
            if (bounds != null)
            {
                _camera.transform.position = bounds.CameraPosition;
                _camera.orthographicSize = bounds.OrthographicSize;
                _maxZoom = Mathf.Max(_minZoom, bounds.MaxZoom);
            }
            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
            Destroy(gameObject);
        }

        public void UpdateLastMousePosition(Vector3 mousePosition)
        {
            _lastMousePosition = mousePosition;
        }

        /// <summary>
        /// The map follows the cursor: the point that was under the last position comes under
        /// the new one.
        /// </summary>
        public void CameraMovement(Vector3 mousePosition)
        {
            _camera.transform.position += MapPoint(_lastMousePosition) - MapPoint(mousePosition);
            _lastMousePosition = mousePosition;
        }

        /// <summary>
        /// A positive scroll zooms in; the point under the cursor stays under it.
        /// </summary>
        public void ChangeZoom(float scrollInput, Vector3 mousePosition)
        {
            var before = MapPoint(mousePosition);
            _camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize - scrollInput * _zoomStep, _minZoom, _maxZoom);
            _camera.transform.position += before - MapPoint(mousePosition);
        }

        private Vector3 MapPoint(Vector3 screenPosition)
        {
            return Vector3.ProjectOnPlane(_camera.ScreenPointToRay(screenPosition).origin, Vector3.up);
        }
    }
}
