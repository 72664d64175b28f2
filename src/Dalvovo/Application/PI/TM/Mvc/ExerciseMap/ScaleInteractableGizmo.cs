/*
 * Lets the user scale a widget by dragging handles: point A along the gizmo's local X, point B
 * along local Y, or a center area for uniform scaling. StartAction picks the mode from where the
 * click landed. UpdateAction moves the handles and passes the widget a scale delta projected on
 * the gizmo's axes. EndAction puts the handles back at their cached rest positions and rebuilds
 * the lines and colliders. The center bounds used for the hit test are only meaningful after
 * RecalculateGizmoLines has run, and before that they hold default empty bounds.
 */
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    /// <summary>
    /// Gizmo for scaling a widget interactively from its contour.
    /// </summary>
    public class ScaleInteractableGizmo : InteractableGizmo
    {
        [Header("Scale Settings")]
        public bool forceUniformScale;
        /// <summary>
        /// Set on StartAction and cleared on EndAction. Both true means uniform scaling, and
        /// exactly one true means single-axis scaling.
        /// </summary>
        private bool _rightScale;
        private bool _upScale;

        [Header("Line Colors")]
        [SerializeField] private Color _colorA = Color.red;
        [SerializeField] private Color _colorB = Color.blue;
        [SerializeField] private Color _colorCenter = Color.green;

        [SerializeField] private Transform _referenceObject;
        [SerializeField] private Transform _pointA; // For X-axis scaling
        [SerializeField] private Transform _pointB; // For Y-axis scaling

        /// <summary>
        /// Rest distance of both handles from the gizmo origin, in local units.
        /// </summary>
        [SerializeField] private float _linesOffset = 10;

        private LineRenderer _lineRendererA;
        private LineRenderer _lineRendererB;
        private LineRenderer _lineRendererCenter;

        /// <summary>
        /// Vector3.zero doubles as "not cached yet" for UpdateGizmo.
        /// </summary>
        private Vector3 _originalLocalPositionA = Vector3.zero;
        private Vector3 _originalLocalPositionB = Vector3.zero;

        private Vector3[] _localCenterPoints = new Vector3[3];
        /// <summary>
        /// Accumulated average drag during a uniform scale. It is reset on each StartAction.
        /// </summary>
        private float _currentUniformOffset = 0f;
        private Bounds _centerBounds;

        /// <summary>
        /// Starts the scaling interaction.
        /// </summary>
        public override void StartAction(Vector3 mousePosition)
        {
            base.StartAction(mousePosition);
            var (rightScale, upScale) = GetInitialClick(mousePosition);
            _rightScale = rightScale;
            _upScale = upScale;
            _currentUniformOffset = 0;
        }

        /// <summary>
        /// Updates scaling in real-time while dragging.
        /// </summary>
        public override void UpdateAction(Vector3 mousePosition)
        {
            base.UpdateAction(mousePosition);
            // Scaling runs whenever either flag is set, and both are false before a start and
            // after an end.
            if (_rightScale || _upScale || (_rightScale && _upScale))
            {
                ScaleTrigger(mousePosition);
            }
        }

        /// <summary>
        /// Ends the scaling interaction.
        /// </summary>
        public override void EndAction(Vector3 mousePosition)
        {
            base.EndAction(mousePosition);
            _rightScale = false;
            _upScale = false;
            // Handles go back to rest and the lines and colliders are rebuilt for the widget's new
            // size.
            UpdateGizmo();
        }

        /// <summary>
        /// Recalculates all Gizmo components.
        /// </summary>
        public override void UpdateGizmo()
        {
            // If either rest position is still zero, the positions are cached from _linesOffset on
            // this first call.
            if (_originalLocalPositionA == Vector3.zero || _originalLocalPositionB == Vector3.zero)
            {
                CacheOriginalPositions();
            }

            // Colliders read the handle positions and _centerBounds, so the reset and line rebuild
            // must come before them.
            ResetPoints();
            RecalculateGizmoLines();
            UpdateGizmoColliders();
        }

        /// <summary>
        /// Restores scale points to their original positions.
        /// </summary>
        private void ResetPoints()
        {
            if (_pointA != null) _pointA.localPosition = _originalLocalPositionA;
            if (_pointB != null) _pointB.localPosition = _originalLocalPositionB;
        }

        /// <summary>
        /// Determines which scale handles were clicked.
        /// </summary>
        private (bool, bool) GetInitialClick(Vector3 mousePosition)
        {
            Vector3 flattenedMousePosition = FlattenY(mousePosition);
            Vector3 localMousePosition = transform.InverseTransformPoint(flattenedMousePosition);
            // Z is zeroed so the bounds test runs in the gizmo's local XY plane.
            localMousePosition.z = 0;

            if (_centerBounds.Contains(localMousePosition) || forceUniformScale)
            {
                return (true, true);
            }

            Vector3 flattenedPointA = FlattenY(_pointA.position);
            Vector3 flattenedPointB = FlattenY(_pointB.position);

            float distanceToPointA = Vector3.Distance(flattenedMousePosition, flattenedPointA);
            float distanceToPointB = Vector3.Distance(flattenedMousePosition, flattenedPointB);

            // Outside the center area, the closer handle wins, and a tie selects B. Example:
            // distances 2 to A and 3 to B give X-only scaling.
            bool rightScale = distanceToPointA < distanceToPointB;
            bool upScale = !rightScale;

            return (rightScale, upScale);
        }

        /// <summary>
        /// Triggers widget scaling based on mouse movement.
        /// </summary>
        public void ScaleTrigger(Vector3 mousePosition)
        {
            // The delta is measured from the widget's last recorded mouse position. With no widget
            // it is zero.
            Vector3 delta = widget != null ? mousePosition - widget.LastMousePosition : Vector3.zero;
            Vector3 localMousePosition = transform.InverseTransformPoint(mousePosition);
            float scaleDelta = 0;

            if (_rightScale && !_upScale)
            {
                // The handle cannot move closer to the origin than 0.2 local units. A cursor at
                // local x = -1 puts A at 0.2.
                float newXPosition = Mathf.Max(0.2f, localMousePosition.x);
                _pointA.localPosition = new Vector3(newXPosition, 0, 0);

                // The scale delta is the movement projected on the gizmo's world right axis.
                scaleDelta = Vector3.Dot(delta, transform.right);
            }
            else if (_upScale && !_rightScale)
            {
                float newYPosition = Mathf.Max(0.2f, localMousePosition.y);
                _pointB.localPosition = new Vector3(0, newYPosition, 0);

                scaleDelta = Vector3.Dot(delta, transform.up);
            }
            else if (_rightScale && _upScale)
            {
                float xScale = Vector3.Dot(delta, transform.right);
                float yScale = Vector3.Dot(delta, transform.up);
                float averageScale = (xScale + yScale) * 0.5f;

                // Both handles move together from A's rest x plus the running offset. Example:
                // rest 10 and a step with xScale 2 and yScale 0 give offset 1, so the handles sit
                // at 11; a later average of -12 makes the offset -11, which clamps to 0.2.
                _currentUniformOffset += averageScale;

                float newPosition = Mathf.Max(0.2f, _originalLocalPositionA.x + _currentUniformOffset);

                _pointA.localPosition = new Vector3(newPosition, 0, 0);
                _pointB.localPosition = new Vector3(0, newPosition, 0);

                scaleDelta = averageScale;
            }

            // The widget receives the position, the delta and both flags, so it can tell which
            // axes to scale.
            widget?.UpdateScale(mousePosition, scaleDelta, _rightScale, _upScale);
            RecalculateGizmoLines();
        }

        /// <summary>
        /// Caches original point positions before editing.
        /// </summary>
        private void CacheOriginalPositions()
        {
            float offset = _linesOffset;
            // With _linesOffset 10, A rests at (10,0,0) and B at (0,10,0).
            _originalLocalPositionA = new Vector3(offset, 0, 0);
            _originalLocalPositionB = new Vector3(0, offset, 0);

            _pointA.localPosition = _originalLocalPositionA;
            _pointB.localPosition = _originalLocalPositionB;
        }

        /// <summary>
        /// Recalculates LineRenderer lines and bounds.
        /// </summary>
        private void RecalculateGizmoLines()
        {
            SetSpriteColor(_pointA, _colorA);
            SetSpriteColor(_pointB, _colorB);

            // Each line renderer is created once and reused after that.
            if (_lineRendererA == null)
                _lineRendererA = CreateLineRenderer(_colorA);
            if (_lineRendererB == null)
                _lineRendererB = CreateLineRenderer(_colorB);
            if (_lineRendererCenter == null)
                _lineRendererCenter = CreateLineRenderer(_colorCenter);

            if (_lineRendererA) SetLine(_lineRendererA, _pointA.position);
            if (_lineRendererB) SetLine(_lineRendererB, _pointB.position);

            if (_lineRendererCenter)
            {
                // The center bounds are refreshed whenever the lines are, which keeps the hit test
                // in GetInitialClick current.
                _localCenterPoints = SetCenterLines(_lineRendererCenter, _pointA, _pointB);
                _centerBounds = RecalculateCenterBounds(_localCenterPoints);
            }
        }

        /// <summary>
        /// Regenerates or updates BoxColliders for the Gizmo.
        /// </summary>
        private void UpdateGizmoColliders()
        {
            BoxCollider[] existingColliders = GetComponents<BoxCollider>();

            // The first three BoxColliders on the object are reused by position (A, B, center),
            // and only the missing ones are added.
            BoxCollider colliderA = existingColliders.Length > 0 ? existingColliders[0] : gameObject.AddComponent<BoxCollider>();
            BoxCollider colliderB = existingColliders.Length > 1 ? existingColliders[1] : gameObject.AddComponent<BoxCollider>();
            BoxCollider colliderCenter = existingColliders.Length > 2 ? existingColliders[2] : gameObject.AddComponent<BoxCollider>();

            Vector3 localPositionA = _pointA.localPosition;
            // Collider A spans from the origin to the handle. With A at (10,0,0) its center is
            // (5,0,0) and its size is 10.5 by |LinesWidht| by 0.5.
            colliderA.center = localPositionA * 0.5f;
            colliderA.size = new Vector3(Mathf.Abs(localPositionA.x + 0.5f), Mathf.Abs(LinesWidht), Mathf.Abs(localPositionA.z + 0.5f));
            colliderA.isTrigger = true;

            Vector3 localPositionB = _pointB.localPosition;
            colliderB.center = localPositionB * 0.5f;
            colliderB.size = new Vector3(Mathf.Abs(LinesWidht), Mathf.Abs(localPositionB.y + 0.5f), Mathf.Abs(localPositionB.z + 0.5f));
            colliderB.isTrigger = true;

            // The center collider matches the bounds that GetInitialClick tests against.
            colliderCenter.center = _centerBounds.center;
            colliderCenter.size = _centerBounds.size;
            colliderCenter.isTrigger = true;
        }
    }
}
