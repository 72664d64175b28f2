/*
 * Move handle with two arrows and a center corner: a click inside the center area selects both
 * axes, otherwise the arrow nearer the click. While dragging, the widget moves and the lines to
 * each arrow and the corner are redrawn; on release both flags clear and UpdateGizmo rebuilds the
 * lines, the center hit box and three trigger colliders.
 */
using Assets.dalvovo.core.application.managers.exercise;
using Dalvovo.Application.PI.TM.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    public class MovementInteractableGizmo : InteractableGizmo
    {
        /// <summary>
        /// Distance of each arrow from the gizmo origin along local x and y.
        /// </summary>
        [SerializeField] private float _linesOffset = 10f;

        [Header("Line Colors")]
        [SerializeField] private Color _colorA = Color.red;
        [SerializeField] private Color _colorB = Color.blue;
        [SerializeField] private Color _colorCenter = Color.green;

        [SerializeField] private Transform _upArrow;
        [SerializeField] private Transform _sideArrow;

        /// <summary>
        /// Overwritten by each StartAction and cleared by EndAction, so inspector values do not
        /// last past the first click.
        /// </summary>
        [Header("Movement Settings")] public bool sideMovement;
        [Header("Movement Settings")] public bool upMovement;

        private LineRenderer _lineRendererA;
        private LineRenderer _lineRendererB;
        private LineRenderer _lineRendererCenter;

        private Bounds _centerBounds;

        private Vector3 _originalLocalPositionA = Vector3.zero;
        private Vector3 _originalLocalPositionB = Vector3.zero;

        private Vector3[] _localCenterPoints = new Vector3[3];


        public override void StartAction(Vector3 mousePosition)
        {
            base.StartAction(mousePosition);

            (bool sideMovement, bool upMovement) movements = GetInitialClick(mousePosition);

            sideMovement = movements.sideMovement;
            upMovement = movements.upMovement;
        }

        public override void UpdateAction(Vector3 mousePosition)
        {
            base.UpdateAction(mousePosition);

            if (sideMovement || upMovement || sideMovement && upMovement)
            {
                widget?.UpdatePosition(mousePosition, upMovement, sideMovement);

                if (_lineRendererA) SetLine(_lineRendererA, _upArrow.position);
                if (_lineRendererB) SetLine(_lineRendererB, _sideArrow.position);
                // Lines follow the arrows during the drag, but the center bounds are rebuilt only
                // in UpdateGizmo.
                if (_lineRendererCenter) _localCenterPoints = SetCenterLines(_lineRendererCenter, _upArrow, _sideArrow);
            }
        }

        public override void EndAction(Vector3 mousePosition)
        {
            base.EndAction(mousePosition);

            sideMovement = false;
            upMovement = false;

            UpdateGizmo();
        }

        public override void UpdateGizmo()
        {
            // Zero doubles as "not yet cached", so the arrows are placed on the first call only,
            // unless _linesOffset is 0.
            if (_originalLocalPositionA == Vector3.zero || _originalLocalPositionB == Vector3.zero)
                CacheOriginalPositions();

            RecalculateGizmoLines();
            UpdateGizmoColliders();
        }

        /// <summary>
        /// The click is flattened to y = 0, converted to local space and tested against the padded
        /// center bounds. Outside that box the arrow whose flattened position is nearer wins, and
        /// an exact tie picks the side arrow. The first returned value is true for the up arrow,
        /// the second for the side arrow.
        /// </summary>
        private (bool sideMovement, bool upMovement) GetInitialClick(Vector3 mousePosition)
        {
            Vector3 flatMousePosition = FlattenY(mousePosition);
            Vector3 direction = transform.InverseTransformPoint(flatMousePosition);
            // Local z is ignored because the center bounds lie flat in the gizmo's x-y plane.
            direction.z = 0f;

            if (_centerBounds.Contains(direction))
            {
                return (true, true);
            }

            Vector3 upPosition = FlattenY(_upArrow.position);
            Vector3 sidePosition = FlattenY(_sideArrow.position);

            float distA = Vector3.Distance(flatMousePosition, upPosition);
            float distB = Vector3.Distance(flatMousePosition, sidePosition);

            bool clickedOnArrowUp = distA < distB;
            bool clickedOnArrowSide = !clickedOnArrowUp;

            return (clickedOnArrowUp, clickedOnArrowSide);
        }

        private void CacheOriginalPositions()
        {
            float offset = _linesOffset;
            _originalLocalPositionA = new Vector3(offset, 0f, 0f);
            // The up arrow goes on local x and the side arrow on local y, giving (10,0,0) and
            // (0,10,0) with the default offset.
            _originalLocalPositionB = new Vector3(0f, offset, 0f);

            _upArrow.localPosition = _originalLocalPositionA;
            _sideArrow.localPosition = _originalLocalPositionB;
        }

        private void RecalculateGizmoLines()
        {
            SetSpriteColor(_upArrow, _colorA);
            SetSpriteColor(_sideArrow, _colorB);

            if (_lineRendererA == null) _lineRendererA = CreateLineRenderer(_colorA);
            if (_lineRendererB == null) _lineRendererB = CreateLineRenderer(_colorB);
            if (_lineRendererCenter == null) _lineRendererCenter = CreateLineRenderer(_colorCenter);

            if (_lineRendererA) SetLine(_lineRendererA, _upArrow.position);
            if (_lineRendererB) SetLine(_lineRendererB, _sideArrow.position);

            if (_lineRendererCenter)
            {
                _localCenterPoints = SetCenterLines(_lineRendererCenter, _upArrow, _sideArrow);
                // The center bounds, used for click tests and the center collider, are refreshed
                // only here.
                _centerBounds = RecalculateCenterBounds(_localCenterPoints);
            }
        }

        /// <summary>
        /// Reuses up to three existing BoxColliders in component order and adds any missing, so the
        /// first three map to arm A, arm B and the center. Each arm collider is centred halfway to
        /// its arrow: up arrow at (10,0,0) with width 0.5 gives center (5,0,0) and size (10.5, 0.5,
        /// 0.5).
        /// </summary>
        private void UpdateGizmoColliders()
        {
            var existing = GetComponents<BoxCollider>();

            var colliderA = existing.Length > 0 ? existing[0] : gameObject.AddComponent<BoxCollider>();
            var colliderB = existing.Length > 1 ? existing[1] : gameObject.AddComponent<BoxCollider>();
            var colliderCenter = existing.Length > 2 ? existing[2] : gameObject.AddComponent<BoxCollider>();

            Vector3 localPosA = _upArrow.localPosition;
            colliderA.center = localPosA * 0.5f;
            colliderA.size = new Vector3(
                Mathf.Abs(localPosA.x + 0.5f),
                Mathf.Abs(LinesWidht),
                Mathf.Abs(localPosA.z + 0.5f));
            colliderA.isTrigger = true;

            Vector3 localPosB = _sideArrow.localPosition;
            colliderB.center = localPosB * 0.5f;
            colliderB.size = new Vector3(
                Mathf.Abs(LinesWidht),
                Mathf.Abs(localPosB.y + 0.5f),
                Mathf.Abs(localPosB.z + 0.5f));
            colliderB.isTrigger = true;

            colliderCenter.center = _centerBounds.center;
            colliderCenter.size = _centerBounds.size;
            colliderCenter.isTrigger = true;
        }
    }
}
