/*
 * Rotation handle drawn as a 64-segment circle of radius _radius, with a direction arrow just
 * outside it. The first UpdateGizmo builds the circle, a sphere collider and the arrow, and later
 * calls only rescale the line width. Dragging rotates the widget from the mouse and turns the
 * gizmo to the widget's y and z angles.
 */
using Assets.dalvovo.core.application.managers.exercise;
using Dalvovo.Application.PI.TM.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    public class RotationInteractableGizmo : InteractableGizmo
    {
        [SerializeField] private float _radius = 2.5f;
        [SerializeField] private Transform _directionArrow;
        [SerializeField] private Color _gizmoColor;

        private LineRenderer _lineRenderer;
        private const int _CIRCLESEGMENTS = 64;

        public override void StartAction(Vector3 mousePosition)
        {
            base.StartAction(mousePosition);
        }

        public override void UpdateAction(Vector3 mousePosition)
        {
            base.UpdateAction(mousePosition);

            if (widget == null) return;
            widget.UpdateRotation(mousePosition);
            
            Vector3 euler = widget.WidgetOrientation.eulerAngles;
            // A fixed 90 degree x tilt keeps the circle, drawn in local x-y, flat on the ground.
            transform.localRotation = Quaternion.Euler(90f, euler.y, euler.z);

        }

        public override void EndAction(Vector3 mousePosition)
        {
            base.EndAction(mousePosition);
        }

        public override void UpdateGizmo()
        {
            // A missing line renderer marks the first call, so the setup runs once.
            if (_lineRenderer == null)
            {
                transform.rotation = Quaternion.Euler(90f, 0f, 0f);

                CreateCircleLineRenderer();

                EnsureSphereColliderMatchesLineWidth();

                if (_directionArrow != null)
                {
                    SetSpriteColor(_directionArrow, _gizmoColor);
                    float arrowOffset = .2f;
                    float arrowRadius = _radius + arrowOffset;
                    // The arrow sits 0.2 beyond the circle on local y, at 2.7 with the default
                    // radius.
                    _directionArrow.localPosition = new Vector3(0, arrowRadius, 0);
                }
            }
            else
            {
                _lineRenderer.startWidth = GetScaledLineWidthFromWidget();
                _lineRenderer.endWidth = GetScaledLineWidthFromWidget();
            }
        }

        private void CreateCircleLineRenderer()
        {
            _lineRenderer = CreateLineRenderer(_gizmoColor);
            // Local space makes the circle follow the gizmo's position and rotation.
            _lineRenderer.useWorldSpace = false;
            _lineRenderer.loop = true;
            _lineRenderer.positionCount = _CIRCLESEGMENTS;

            Vector3[] circlePoints = new Vector3[_CIRCLESEGMENTS];

            for (int i = 0; i < _CIRCLESEGMENTS; i++)
            {
                // Each step adds 2π/64 to the angle, and loop joins the last point back to the
                // first.
                float angle = 2f * Mathf.PI * i / _CIRCLESEGMENTS;
                circlePoints[i] = new Vector3(Mathf.Cos(angle) * _radius, Mathf.Sin(angle) * _radius, 0);
            }

            _lineRenderer.SetPositions(circlePoints);
        }

        private void EnsureSphereColliderMatchesLineWidth()
        {
            var col = GetComponent<SphereCollider>();
            if (col == null)
            {
                col = gameObject.AddComponent<SphereCollider>();
            }

            // The collider reaches 0.3 past the circle, 2.8 for radius 2.5, so clicks near the
            // line still hit it.
            col.radius = _radius + .3f;
        }
    }
}
