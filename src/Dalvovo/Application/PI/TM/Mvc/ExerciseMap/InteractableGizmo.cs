/*
 * Base component for map handles that move or rotate a widget. Subclasses override the four
 * virtual methods; the base versions return early while no widget is attached, and StartAction
 * stores the mouse position on the widget. Shared helpers build lines and material copies, flatten
 * points to the ground plane and scale line width with the widget's scale.
 */
using Assets.dalvovo.core.application.managers.exercise;
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;
using Dalvovo.Application.PI.TM.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    public class InteractableGizmo : MonoBehaviour
    {

        #region vars

        [SerializeField] private float _linesWidht = .5f;
                
        private float MinLinesWidht { get => _linesWidht; }
        /// <summary>
        /// Width range runs from _linesWidht to _linesWidht + 2, so 0.5 to 2.5 with the default.
        /// </summary>
        private float MaxLinesWidht { get => _linesWidht + 2f; }
        public float LinesWidht { get => _linesWidht; }
        public Material GizmoMaterial { get => _gizmoMaterial; }

        /// <summary>
        /// Hidden in the inspector, so it is assigned from code; the action methods return early
        /// while it is null.
        /// </summary>
        [HideInInspector] public ElementWidgetView widget;

        /*Serializable*/
        [SerializeField] private Material _gizmoMaterial;

        #endregion
                

        public virtual void StartAction(Vector3 mousePosition)
        {
            if (widget == null) return;

            widget.LastMousePosition = mousePosition;
        }

        public virtual void UpdateAction(Vector3 mousePosition)
        {
            if (widget == null) return;
        }

        public virtual void EndAction(Vector3 mousePosition)
        {
            if (widget == null) return;
        }


        public virtual void UpdateGizmo()
        {
            if (widget == null) return;
        }
                

        /// <summary>
        /// Finds where the widget's x scale falls between its min and max scale and takes the width
        /// at the same fraction: min 1, max 3, scale 2 gives t = 0.5 and width 1.5 by default.
        /// InverseLerp clamps, so scales outside the range give the end widths.
        /// </summary>
        protected float GetScaledLineWidthFromWidget()
        {
            float widgetScale = widget.CurrentInteractablesParentScale.x;

            float min = widget.WidgetMinScale.x;
            float max = widget.WidgetMaxScale.x;

            float t = Mathf.InverseLerp(min, max, widgetScale);
            return Mathf.Lerp(MinLinesWidht, MaxLinesWidht, t);
        }

        /// <summary>
        /// Drops height so distances compare only on the horizontal plane.
        /// </summary>
        protected Vector3 FlattenY(Vector3 v) 
        { 
            return new Vector3(v.x, 0f, v.z);
        }

        /// <summary>
        /// Each call makes a new material instance, so coloring one sprite leaves GizmoMaterial
        /// itself unchanged.
        /// </summary>
        protected void SetSpriteColor(Transform sprite, Color color)
        {
            Material newMat = GizmoMaterial != null
                ? new Material(GizmoMaterial)
                : new Material(Shader.Find("HDRP/Lit"));

            var renderer = sprite.GetComponent<Renderer>();
            renderer.materials = new Material[] { newMat };

            if (newMat.HasProperty("_Color"))
                renderer.material.color = color;
        }

        /// <summary>
        /// Creates a child line object reset to the gizmo's origin, rotation and unit scale, with
        /// two world-space points and its own material copy.
        /// </summary>
        protected LineRenderer CreateLineRenderer(Color color)
        {
            GameObject lineObj = new GameObject("Line");

            lineObj.transform.SetParent(this.transform);
            lineObj.transform.localPosition = Vector3.zero;
            lineObj.transform.localRotation = Quaternion.identity;
            lineObj.transform.localScale = Vector3.one;

            LineRenderer line = lineObj.AddComponent<LineRenderer>();
            line.positionCount = 2;
            line.widthMultiplier = 2f;
            
            line.startWidth = GetScaledLineWidthFromWidget();
            line.endWidth = GetScaledLineWidthFromWidget();
            line.useWorldSpace = true;
            line.rendererPriority = -1;

            Material newMat = GizmoMaterial != null
                ? new Material(GizmoMaterial)
                : new Material(Shader.Find("HDRP/Lit"));
            line.material = newMat;
            
            if (newMat.HasProperty("_Color")) line.material.color = color;

            return line;
        }

        /// <summary>
        /// Draws from the gizmo's own world position to endPoint and refreshes the width for the
        /// current widget scale.
        /// </summary>
        protected void SetLine(LineRenderer renderer, Vector3 endPoint)
        {
            renderer.SetPosition(0, transform.position);
            renderer.SetPosition(1, endPoint);

            renderer.startWidth = GetScaledLineWidthFromWidget();
            renderer.endWidth = GetScaledLineWidthFromWidget();
        }

        /// <summary>
        /// Builds an L-shaped corner marker: each handle's local position is pulled 30% toward the
        /// origin, and the corner takes x from the first and y, z from the second. Handles at
        /// (10,0,0) and (0,10,0) give (3,0,0), (3,3,0), (0,3,0). The local points are returned for
        /// building a hit area.
        /// </summary>
        protected Vector3[] SetCenterLines(LineRenderer _lineRendererCenter, Transform _pointA, Transform _pointB)
        {
            float factor = .3f;
            Vector3 localA = Vector3.Lerp(Vector3.zero, _pointA.localPosition, factor);
            Vector3 localB = Vector3.Lerp(Vector3.zero, _pointB.localPosition, factor);
            Vector3 thirdVertex = new Vector3(localA.x, localB.y, localB.z);

            Vector3[] localVertices = new Vector3[] { localA, thirdVertex, localB };

            // Convert local to world space
            Vector3 worldPoint1 = transform.TransformPoint(localA);
            Vector3 worldPoint2 = transform.TransformPoint(thirdVertex);
            Vector3 worldPoint3 = transform.TransformPoint(localB);

            _lineRendererCenter.positionCount = 3;
            _lineRendererCenter.SetPosition(0, worldPoint1);
            _lineRendererCenter.SetPosition(1, worldPoint2);
            _lineRendererCenter.SetPosition(2, worldPoint3);

            _lineRendererCenter.startWidth = GetScaledLineWidthFromWidget();
            _lineRendererCenter.endWidth = GetScaledLineWidthFromWidget();

            return localVertices;
        }

        /// <summary>
        /// Fits a box around the three local points and grows its size by 0.2 per axis, so the
        /// example points give a 3.2 by 3.2 by 0.2 box.
        /// </summary>
        protected Bounds RecalculateCenterBounds(Vector3[] _localCenterPoints)
        {
            Bounds localBounds = new Bounds();
            localBounds = new Bounds(_localCenterPoints[0], Vector3.zero);
            localBounds.Encapsulate(_localCenterPoints[1]);
            localBounds.Encapsulate(_localCenterPoints[2]);

            // Optional padding to make hitbox easier to click
            localBounds.Expand(new Vector3(.2f, .2f, .2f));

            localBounds.size = new Vector3(localBounds.size.x, localBounds.size.y, localBounds.size.z);

            return localBounds;
        }
    }
}
