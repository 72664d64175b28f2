using System;
using System.Collections.Generic;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    /// <summary>
    /// Base marker for a map element; subclasses narrow which signals target them and what the
    /// manipulation updates change. Every instance must go through Configure before use, since the
    /// gizmo list, info and submenu are set up only there.
    /// </summary>
    public class ElementWidgetView : View
    {
        protected ExerciseMapController _controller;

        #region Common Widget Components

        [Header("Common Widget Components")]
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private Transform _interactablesParent;
        [SerializeField] private Transform _visualsParent;
        [SerializeField] private InteractableGizmo _moveGizmo;
        [SerializeField] private InteractableGizmo _rotationGizmo;
        [SerializeField] private InteractableGizmo _scaleGizmo;
        [SerializeField] private Canvas _canvas;

        #endregion
        
        #region Extra Common Widget Components
        [SerializeField] private bool _scaleVisualsWithZoom;
        [Header("Extra Options")]
        [SerializeField] private bool _scaleInteractablesWithZoom = true;
        [SerializeField] private bool _scaleSubMenuWithZoom = true;
        #endregion

        #region WidgetSettings

        /// <summary>
        /// The unique identifier of the element the widget represents.
        /// </summary>
        private short _id;

        /// <summary>
        /// Indicates whether the widget is currently selected.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// The current element (Object/Route) associated with this widget.
        /// </summary>
        private LocalElements _currentElement;
        
        protected WidgetInfo _info;

        #endregion

        #region Sprites

        // Default sprite used when the widget is not hovered or selected.
        private Sprite _normalSprite;

        // Sprite used when the widget is hovered or selected.
        private Sprite _hoverSprite;

        #endregion

        #region Gizmos + Scales
        
        private List<InteractableGizmo> _gizmosInWidget; // Interactable gizmos associated with this widget.

        private Vector3 _minScale = Vector3.zero; // Minimum allowed scale for this widget.
        private Vector3 _maxScale = Vector3.zero; // Maximum allowed scale for this widget.

        // These variables store the initial rotation data of the widget when the user first interacts with it.
        private float _initialinteractablesParentAngle;
        private float _initialVisualsParentRotation;

        #endregion

        #region Colliders

        // The managed collider for this widget instance.
        private BoxCollider _interactablesParentCollider;

        // The submenu manager for this widget instance.
        private ElementWidgetSubmenuManager _subMenuManager;

        #endregion

        #region Properties

        /// <summary>
        /// The unique ID of the element the widget represents.
        /// </summary>
        public short IdElement
        {
            get => _id;
            protected set => _id = value;
        }
        
        public WidgetInfo WidgetInfo => _info;

        /// <summary>
        /// The SpriteRenderer used to display this widget.
        /// </summary>
        public SpriteRenderer WidgetSprite
        {
            get => _spriteRenderer;
            set => _spriteRenderer = value;
        }

        /// <summary>
        /// The element associated with this widget.
        /// </summary>
        public LocalElements CurrentElement
        {
            get => _currentElement;
            set => _currentElement = value;
        }

        /// <summary>
        /// Stores the last recorded mouse position when the user starts dragging the widget.
        /// </summary>
        private Vector3 _lastMousePosition;

        /// <summary>
        /// Gets the last recorded mouse position.
        /// </summary>
        public Vector3 LastMousePosition
        {
            get => _lastMousePosition; 
            set
            {
                _lastMousePosition = value;
            
                // Calculate the initial angle of the interactables parent's children based on the mouse position.
                var directionToMouse = _lastMousePosition - _interactablesParent.position;
                // Records the starting cursor angle around the interactables parent, measured on
                // the XZ plane; UpdateRotation subtracts the current angle from this, so the
                // setter must run once when a drag begins.
                _initialinteractablesParentAngle = Mathf.Atan2(directionToMouse.z, directionToMouse.x) * Mathf.Rad2Deg;
            
                // Store the initial rotation of the visuals parent when the user starts the drag.
                _initialVisualsParentRotation = WidgetOrientation.eulerAngles.y;
            }
        }
        
        public Vector3 WidgetMinScale
        {
            get => _minScale;
            set => _minScale = value;
        }

        public Vector3 WidgetMaxScale
        {
            get => _maxScale;
            set => _maxScale = value;
        }

        public Vector3 WidgetPosition
        {
            get => _info.position;
            set
            {
                _info.position = value;
                // Keeps the stored info and the transform in step; writing _info.position directly
                // would leave the marker where it was.
                transform.position = _info.position;
            }
        }

        public Vector3 CurrentInteractablesParentScale => _interactablesParent.localScale;

        public Vector3 WidgetPrefabObjectScale { 
            get => _info.scale;
            set => _info.scale = value;
        }

        public Quaternion WidgetOrientation
        {
            get => _info.rotation;
            set
            {
                _info.rotation = value;
                // Only the visuals parent rotates; the interactables parent and the canvas keep
                // their own orientation.
                _visualsParent.localRotation = value;
            }
        }

        public BoxCollider CurrentCollider
        {
            get => _interactablesParentCollider;
            set => _interactablesParentCollider = value;
        }

        public Transform VisualParent
        {
            get => _visualsParent;
            set => _visualsParent = value;
        }

        public Canvas WidgetCanvas
        {
            get => _canvas;
            set => _canvas = value;
        }

        #endregion

        [VContainer.Inject]
        private void Resolve(ExerciseMapController controller)
        {
            this._controller = controller;
        }
    
        /// <summary>
        /// Configures the widget with its initial settings and updates its visual and functional properties.
        /// </summary>
        public virtual void Configure(short widgetId, LocalElements element, Vector3 currentMapPosition, Sprite[] sprites, Camera camera, Vector3[] scales)
        {
            // The order below matters: _info must exist before ApplySettings writes
            // WidgetPosition, and the scales must be settled by EnsureScales before the submenu
            // and the interactables parent copy _minScale.
            _gizmosInWidget = new List<InteractableGizmo>();
            _info = new WidgetInfo(element,currentMapPosition);
            
            ApplySettings(widgetId, element, currentMapPosition, sprites, camera, scales);
            ApplySprites();
            EnsureScales();
            EnsureCollider();
            InitializeSubmenuManager();
            CheckAllGizmosInWidget();
            // Listeners are added on every Configure call and removed only in ShutDown, so
            // configuring the same instance twice registers each handler twice.
            AddListeners();
            

            // Reset position of the parent object.
            _interactablesParent.localPosition = Vector3.zero;
            _interactablesParent.localScale = _minScale;
            
            // When visuals grow with zoom but interactables do not, the handles stop matching the
            // marker, so interactable scaling is forced on here.
            if ((_scaleVisualsWithZoom) && (!_scaleInteractablesWithZoom))
            {
                //If we dont scale the interactables, according to design decissions, the widget should not be selected when it is enlarged since the interactables dont move and become useless, so we override that option to scale them as well.
                _scaleInteractablesWithZoom = true;
            }
            
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The prefab is ignored at this level; only ObjectWidgetView uses it.
        /// </summary>
        public virtual void Configure(short widgetId, LocalElements element, Vector3 currentMapPosition, Sprite[] sprites, Camera camera, Vector3[] scales, GameObject prefab)
        {
            Configure(widgetId, element, currentMapPosition, sprites, camera, scales);
        }

        /// <summary>
        /// Sets the initial data for the widget, including its position, interactables, behavior, sprites, and scales.
        /// </summary>
        private void ApplySettings(short widgetId, LocalElements element, Vector3 currentMapPosition, Sprite[] sprites, Camera camera, Vector3[] scales)
        {
            var normalSprite = default(Sprite);
            var hoverSprite = default(Sprite);

            IdElement = widgetId;
            CurrentElement = element;
            WidgetPosition = currentMapPosition;

            // Missing or null sprite entries keep the previous sprite fields, so an empty array
            // leaves the marker without sprites and ApplySprites then skips the renderer.
            if (sprites.Length > 0 && sprites[0] != null)
                normalSprite = sprites[0];

            if (sprites.Length > 1 && sprites[1] != null)
                hoverSprite = sprites[1];
        
            _canvas.worldCamera = camera;
            
            if (normalSprite != null)
                _normalSprite = normalSprite;

            if (hoverSprite != null)
                _hoverSprite = hoverSprite;
        
            // An empty or short scales array leaves the value at zero, which EnsureScales then
            // replaces with its default.
            if (scales.Length > 0)
            {
                WidgetMinScale = scales[0];
            }

            if (scales.Length > 1)
            {
                WidgetMaxScale = scales[1];
            }
        }
        
        /// <summary>
        /// Applies the normal sprite to the widget's SpriteRenderer if both are assigned.
        /// </summary>
        private void ApplySprites()
        {
            if (_spriteRenderer != null && _normalSprite != null)
            {
                _spriteRenderer.sprite = _normalSprite;
                _spriteRenderer.gameObject.SetActive(true);
                // Fixed size of 2x2; this assumes the renderer uses the sliced or tiled draw mode,
                // since size has no effect in simple mode.
                _spriteRenderer.size = new Vector2(2, 2);
            }
        }

        /// <summary>
        /// Ensures that the widget has valid scales for normal and maximun values
        /// </summary>
        private void EnsureScales()
        {
            // Zero means "not supplied": a caller cannot ask for a true zero scale, and min falls
            // back to 10 and max to 100 on each axis.
            if (_minScale == Vector3.zero)
                _minScale = new Vector3(10, 10, 10);

            if (_maxScale == Vector3.zero)
                _maxScale = new Vector3(100, 100, 100);

            _visualsParent.localScale = _minScale;
        }

        private void EnsureCollider()
        {
            // An existing BoxCollider is reused with its authored size; only a newly added one
            // gets 0.5 on each side.
            if (!_interactablesParent.TryGetComponent(out _interactablesParentCollider))
            {
                _interactablesParentCollider = _interactablesParent.gameObject.AddComponent<BoxCollider>();
                _interactablesParentCollider.size = new Vector3(0.5f, 0.5f, 0.5f);
            }
        }
        
        protected override void AddListeners()
        {
            SignalHub.GetSignal<SelectWidgetSignal>()
                .AddListener(SelectWidgetBySignal);
            
            SignalHub.GetSignal<RemoveWidgetSignal>()
                .AddListener(RemoveWidgetBySignal);
            
            SignalHub.GetSignal<ResetWidgetSignal>()
                .AddListener(ResetWidgetBySignal);
            
            SignalHub.GetSignal<ShutDownWidgetSignal>()
                .AddListener(ShutDownWidgetBySignal);
            
            SignalHub.GetSignal<ScaleWidgetWithZoomSignal>()
                .AddListener(UpdateScaleBySignal);
        }
        
        protected override void RemoveListeners()
        {
            SignalHub.GetSignal<SelectWidgetSignal>()
                .RemoveListener(SelectWidgetBySignal);
            
            SignalHub.GetSignal<RemoveWidgetSignal>()
                .RemoveListener(RemoveWidgetBySignal);
            
            SignalHub.GetSignal<ResetWidgetSignal>()
                .RemoveListener(ResetWidgetBySignal);
            
            SignalHub.GetSignal<ShutDownWidgetSignal>()
                .RemoveListener(ShutDownWidgetBySignal);
            
            SignalHub.GetSignal<ScaleWidgetWithZoomSignal>()
                .RemoveListener(UpdateScaleBySignal);
        }

        /// <summary>
        /// The base matches on element id alone, so every widget of that element responds; idWidget
        /// is used only by overrides such as the route node one.
        /// </summary>
        protected virtual bool IsTargeted(short idElement, short idWidget = 0)
        {
            return IdElement == idElement;
        }
        
        public void SelectWidgetBySignal(short idElement, short idWidget)
        {
            if(!IsTargeted(idElement,idWidget)) return;
            WidgetIsSelected(true);
        }
        
        public void RemoveWidgetBySignal(short idElement, short idWidget)
        {
            if (!IsTargeted(idElement, idWidget)) return;
            
            // Leaves edit mode before the object is destroyed, because no later reset will run for
            // this widget.
            _controller.OnEditMode(false);
            ShutDown();
        }
        
        public void ResetWidgetBySignal(short idElement, short idWidget)
        {
            if (!IsTargeted(idElement, idWidget)) return;
            OnResetWidget();
        }
        
        public void ShutDownWidgetBySignal(short idElement, short idWidget)
        {
            if (!IsTargeted(idElement, idWidget)) return;
            ShutDown();
        }

        public void UpdateScaleBySignal(short idElement, short idWidget, float scaleFactor)
        {
            if (!IsTargeted(idElement, idWidget)) return;
            UpdateScaleByZoom(scaleFactor);
        }

        public void OpenSubmenu(bool open = true)
        {
            _subMenuManager.OpenSubmenu(open);
        }

        private void InitializeSubmenuManager()
        {
            // The submenu is looked up only on the canvas object itself, not on its children; if
            // it is missing, every submenu call that uses it without a null check will fail.
            if (_subMenuManager is null)
                _subMenuManager = _canvas.GetComponent<ElementWidgetSubmenuManager>();
            
            _subMenuManager?.Configure();
            if (_subMenuManager != null)
                _subMenuManager.gameObject.transform.localScale = _minScale;
        }
        
        private void WidgetIsSelected(bool isSelected)
        {
            OpenSubmenu(isSelected);
            
            //Widget Sprite
            if (_spriteRenderer != null && _normalSprite != null && _hoverSprite != null)
                _spriteRenderer.sprite = isSelected ? _hoverSprite : _normalSprite;

            // This flag makes HighlightEffect leave the sprite alone while the widget is selected,
            // so hovering does not overwrite the selected sprite.
            _isSelected = isSelected;
        }

        public void ResetAllGizmos()
        {
            // Throws if Configure has not run yet, because the gizmo list is created there.
            _gizmosInWidget.ForEach(g => ResetGizmo(g));
        }
        
        private void CheckAllGizmosInWidget()
        {
            if (_moveGizmo != null)
            {
                _moveGizmo.widget = this;
                _moveGizmo?.gameObject.SetActive(false);
                _gizmosInWidget.Add(_moveGizmo);
            }

            // Add rotation gizmo.
            if (_rotationGizmo != null)
            {
                _rotationGizmo.widget = this;
                _rotationGizmo?.gameObject.SetActive(false);
                _gizmosInWidget.Add(_rotationGizmo);
            }

            // Add scale gizmo.
            if (_scaleGizmo != null)
            {
                _scaleGizmo.widget = this;
                _scaleGizmo?.gameObject.SetActive(false);
                _gizmosInWidget.Add(_scaleGizmo);
            }
        }

        private void ResetGizmo(InteractableGizmo gizmo)
        {
            var widgetRotation = WidgetOrientation.eulerAngles.y;
            // Maps 0–360 onto -180–180, e.g. 270 becomes -90, so the y angle passed into Euler
            // stays signed.
            if (widgetRotation > 180) 
                widgetRotation -= 360;
            
            var currentRotation = gizmo.transform.rotation.eulerAngles;
            // Keeps the gizmo's current world x and z tilt but takes its y rotation from the
            // widget orientation, then hides the gizmo.
            gizmo.transform.localRotation = Quaternion.Euler(currentRotation.x, widgetRotation, currentRotation.z);
            
            gizmo.gameObject.SetActive(false);
        }
        
        public virtual void OnMove()
        {
            ResetAllGizmos();
            _moveGizmo?.gameObject.SetActive(true);
            _moveGizmo?.UpdateGizmo(); // Update the gizmo position and rotation.
            _controller.OnEditMode(true);
            // The body collider is turned off while a handle is active, so the gizmo gets the
            // raycasts instead; OnResetWidget turns it back on.
            _interactablesParentCollider.enabled = false;
        }

        public virtual void OnRotate()
        {
            ResetAllGizmos();
            _rotationGizmo?.gameObject.SetActive(true);
            _rotationGizmo?.UpdateGizmo();
            _controller.OnEditMode(true);
            _interactablesParentCollider.enabled = false;
        }

        public virtual void OnScale()
        {
            ResetAllGizmos();
            _scaleGizmo?.gameObject.SetActive(true);
            _scaleGizmo?.UpdateGizmo();
            _controller.OnEditMode(true);
            _interactablesParentCollider.enabled = false;
        }

        public virtual void OnDelete()
        {
            _controller.OnRemoveWidget(IdElement);
        }

        public virtual void OnResetWidget()
        {
            WidgetIsSelected(false);
            _gizmosInWidget.ForEach(g => ResetGizmo(g));
            _controller.OnEditMode(false);
            
            _interactablesParentCollider.enabled = true;
            // Shrinks the handles back to min scale regardless of zoom; the next zoom signal
            // scales them again.
            _interactablesParent.localScale = _minScale;
        }

        public virtual void UpdatePosition(Vector3 mousePosition, bool up = false, bool side = false)
        {
            // Delta against the previous sample, not the drag start; the LastMousePosition setter
            // also refreshes the rotation reference.
            var deltaMovement = mousePosition - LastMousePosition;
            LastMousePosition = mousePosition;

            // With both axes allowed, movement is free in world space; otherwise the delta is
            // projected onto the visuals' local axes so it follows the widget's rotation.
            if (up && side)
            {
                WidgetPosition += deltaMovement;
                return;
            }
            
            Vector3 localSpaceMovement = _visualsParent.transform.InverseTransformDirection(deltaMovement);
            Vector3 filteredLocalSpaceMovement = Vector3.zero;

            if (up)
            {
                filteredLocalSpaceMovement.z = localSpaceMovement.z;
            }

            if (side)
            {
                filteredLocalSpaceMovement.x = localSpaceMovement.x;
            }

            Vector3 filteredMovement = _visualsParent.transform.TransformDirection(filteredLocalSpaceMovement);
            
            WidgetPosition += filteredMovement;
        }
        
        public virtual void UpdateRotation(Vector3 mousePosition)
        {
            // Calculate the angle between the visuals parent position and the mouse position.
            var directionToMouse = mousePosition - _visualsParent.position;
            var currentAngle = Mathf.Atan2(directionToMouse.z, directionToMouse.x) * Mathf.Rad2Deg;

            // Calculate the final angle by replicating interactablesParent and applying input of the visualsParent
            var finalAngle = _initialinteractablesParentAngle - currentAngle + _initialVisualsParentRotation;

            // Apply the calculated rotation to the visuals parent.
            WidgetOrientation = Quaternion.Euler(
                _visualsParent.localEulerAngles.x,
                finalAngle,
                _visualsParent.localEulerAngles.z
            );
        }

        /// <summary>
        /// Works on WidgetPrefabObjectScale only; subclasses apply it to visuals. Each axis is
        /// clamped to at least 1, so repeated negative amounts stop there.
        /// </summary>
        public virtual void UpdateScale(Vector3 mousePosition, float scaleAmount, bool rightScale, bool upScale)
        {
            LastMousePosition = mousePosition;

            var previousScale = WidgetPrefabObjectScale; // Store the current scale.
    
            // Calculate new scale based on right and up gizmo local axis.
            var newScale = WidgetPrefabObjectScale; 
            
            if (rightScale)
                newScale.x = Mathf.Max(1, newScale.x + scaleAmount);

            if (upScale)
                newScale.z = Mathf.Max(1, newScale.z + scaleAmount);

            // If both conditions are met (left-right and up-down)
            if (rightScale && upScale)
            {
                // Calculate the deltas for X and Z scales
                var deltaX = newScale.x - previousScale.x;
                var deltaZ = newScale.z - previousScale.z;

                // Determine the value to add to Y based on which delta is greater
                if (Mathf.Abs(deltaX) > Mathf.Abs(deltaZ))
                    deltaZ = deltaX; // Use X delta for Z
                else
                    deltaX = deltaZ; // Use Z delta for X

                // Add the larger delta to Y
                newScale.y += deltaZ;
                // Ensure that the Y scale is at least 1
                newScale.y = Mathf.Max(newScale.y , 1);
            }

            // Note that the x/z equalising above changes only the local deltas, not newScale.x or
            // newScale.z.
            WidgetPrefabObjectScale = newScale; // Update the widget scale with the new value.
        }

        public virtual void InitializeRotation(Quaternion rotation)
        {
            WidgetOrientation = rotation;
        }
        
        public virtual void InitializeScale(Vector3 scale)
        {
            WidgetPrefabObjectScale = scale;
        }

        public virtual void UpdateScaleByZoom(float scaleFactor)
        {
            //The zoom is limited by the max and minimum scale of the widget visuals
            var zoomScale = Vector3.Lerp(_minScale, _maxScale, scaleFactor);
            
            if (_scaleInteractablesWithZoom)
            {
                _interactablesParent.localScale = zoomScale;
                _gizmosInWidget.ForEach(g =>
                {
                    // Only visible gizmos are refreshed to the new size; hidden ones update when
                    // they are next shown.
                    if(g.gameObject.activeInHierarchy) g.UpdateGizmo();
                });
            }
                
            if (_scaleSubMenuWithZoom && _subMenuManager != null)
                _subMenuManager.gameObject.transform.localScale = zoomScale;
            
            //Hardset the visuals to update always to make them compacted with the zoom change.
            if (_scaleVisualsWithZoom && _visualsParent != null)
                _visualsParent.localScale = zoomScale;
        }
        

        public virtual void HighlightEffect(bool enable)
        {
            if (_spriteRenderer == null || _normalSprite == null || _hoverSprite == null)
                return;
            
            if (_isSelected)
                return;
            
            _spriteRenderer.sprite = enable ? _hoverSprite : _normalSprite;
        }

        public virtual void Select()
        {
            _controller.OnSelectWidget(IdElement);
        }

        public virtual void SaveWidgetInformation()
        {
            var elementId = IdElement;
            var elementName = name;
            var elementType = CurrentElement;
            var position = WidgetPosition;
            var scale = WidgetPrefabObjectScale;
            var rotation = WidgetOrientation;

            // Debug the widget information.
            Debug.Log($"[SaveDatas] Saving Widget Data:\n" +
                      $"- ID: {elementId}\n" +
                      $"- Name: {elementName}\n" +
                      $"- Element Type: {elementType}\n" +
                      $"- Position: {position}\n" +
                      $"- Scale: {scale}\n" +
                      $"- Rotation: {rotation.eulerAngles} (Euler)");
        }

        /// <summary>
        /// Listeners must be removed before Destroy, because the signals otherwise keep delegates
        /// to a destroyed object.
        /// </summary>
        public override void ShutDown()
        {
            RemoveListeners();
            Destroy(gameObject);
        }
    }
}
