/*
 * Holds the exercise map's interaction state (Navigating, Editing or Route) and turns press, drag,
 * release, secondary click and wheel events into camera moves, gizmo actions, selection changes
 * and route node creation. Each main press is classified by raycast as UI, outside, widget or
 * gizmo, and drag and release then act on that stored classification. Widget info is kept in a
 * dictionary keyed by element id, with new ids taken from an incrementing counter. Most effects on
 * views go out as SignalHub dispatches. A main press must come before its drags and release,
 * because it stores the start position, the drag flag and the click type they read.
 */
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    public class ExerciseMapModel
    {
        /// <summary>
        /// Returns the same dictionary instance the model edits, read from the field on each
        /// access.
        /// </summary>
        public Dictionary<short, WidgetInfo> WidgetsInfo => _widgets;
        private ITMCameraService _iTMCameraService;
        private WidgetFactory _widgetFactory;
        /// <summary>
        /// Starts at 0, and only SelectWidget assigns it, from a non-nullable argument. The .Value
        /// reads in the dispatches below therefore always find a value.
        /// </summary>
        private short? _currentWidgetID = 0;
        /// <summary>
        /// Null means no element is selected. SelectWidget sets it, and UnselecWidget and
        /// OnRemoveWidget clear it.
        /// </summary>
        private short? _currentElementID;
        /// <summary>
        /// The id the next created element receives. CreateNewElement increments it after each
        /// creation, and CreateNewWidgetFromSave overrides it around a load.
        /// </summary>
        private short _newIdElement;
        private Dictionary<short, WidgetInfo> _widgets = new Dictionary<short, WidgetInfo>();
        /// <summary>
        /// The gizmo grabbed by the current press in Editing mode. SelectGizmo sets it and the
        /// release clears it.
        /// </summary>
        private InteractableGizmo _currentGizmo;

        private InteractableMapState _currentState;
        /// <summary>
        /// Every state change in this class goes through this setter, which only stores the value.
        /// </summary>
        private InteractableMapState CurrentState
        {
            get => _currentState;
            set
            {
                _currentState = value;
            }
        }

        /// <summary>
        /// Written by DetectClickTarget on each main press (and set to OutSide at construction).
        /// Drag and release read it, so it describes the press that began the current gesture.
        /// </summary>
        private ClickType _currentClickType;

        /// <summary>
        /// Set by a secondary click or a gizmo grab. CreateNewElementByButton raycasts from it, so
        /// a panel-button creation lands where the last secondary click opened the panel.
        /// </summary>
        private Vector3 _currentMousePosition;
        private Vector3 _mainClickPosition;
        private bool _didDragDuringClick;

        public ExerciseMapModel(WidgetFactory widgetFactory, ITMCameraService iTMCameraService)
        {
            _widgetFactory = widgetFactory;
            _iTMCameraService = iTMCameraService;
            Initialize();
        }

        /// <summary>
        /// Initializes Widgets dictionary, resets state and clear current Widget selection.
        /// </summary>
        private void Initialize()
        {
            if (CurrentState != InteractableMapState.Navigating)
            {
                CurrentState = InteractableMapState.Navigating;
            }
            _currentClickType = ClickType.OutSide;
            _widgets = new Dictionary<short, WidgetInfo>();
        }

        #region CLICK_IMPLEMENTATION

        public void HandleMainClick(Vector3 mousePosition)
        {
            // The drag flag is cleared on every press. HandleDrag sets it once the cursor moves
            // more than 1 unit from where this press began.
            _didDragDuringClick = false;
            _mainClickPosition = mousePosition;
            _iTMCameraService.UpdateLastMousePosition(mousePosition);
            // DetectClick sets _currentClickType before any drag or release of this press can read
            // it.
            DetectClick(mousePosition);
        }

        public void HandleSecondaryClick(Vector3 mousePosition)
        {
            _currentMousePosition = mousePosition;
            // Navigating opens the element panel at the cursor. Route finalizes the selected route
            // and returns to Navigating. Editing ignores the secondary click.
            switch (CurrentState)
            {
                case InteractableMapState.Navigating:
                    SignalHub.GetSignal<ShowElementPanelSignal>().Dispatch(_currentMousePosition);
                    break;
                case InteractableMapState.Route:
                    // With no selected element, or one whose id is not in the dictionary, the
                    // click is dropped and the state stays Route.
                    if (!_currentElementID.HasValue || !_widgets.ContainsKey(_currentElementID.Value)) return;
                    if (_currentWidgetID.HasValue)
                    {
                        SignalHub.GetSignal<FinalizeRouteEditionSignal>().Dispatch(_currentElementID.Value, _currentWidgetID.Value);
                        if(CurrentState != InteractableMapState.Navigating)
                        {
                            CurrentState = InteractableMapState.Navigating;
                        }
                        UnselecWidget();
                    }
                    break;
                default:
                    break;
            }
        }

        public void HandleReleaseClick(Vector3 mousePosition)
        {
            // In Navigating and Editing, any grabbed gizmo ends its action at the release point.
            // In Editing an outside press does not unselect at press time, because DetectClick
            // only does that in Navigating, so this check is what clears the selection there.
            // Example: press on the empty map, move 0.5 units and release, and the selection
            // clears; move 3 units, and the camera pans and the selection is kept.
            switch (CurrentState)
            {
                case InteractableMapState.Navigating:
                case InteractableMapState.Editing:
                    _currentGizmo?.EndAction(mousePosition);
                    _currentGizmo = null;
                    if (_didDragDuringClick) break;
                    if (_currentClickType == ClickType.OutSide) UnselecWidget();
                    break;
                case InteractableMapState.Route:
                    HandleCustomStateRelease(mousePosition);
                    break;
                default:
                    break;
            }
        }

        public void HandleMouseWheel(float axis, Vector3 mousePosition)
        {
            // Zooming comes first, so the rescale that follows reads the new orthographic size.
            _iTMCameraService.ChangeZoom(axis, mousePosition);
            ScaleAllWidgetsWithZoom();
        }

        public void HandleDrag(Vector3 mousePosition)
        {
            // The threshold is 1 in the same units as the positions passed in. A drag that returns
            // to the start point still counts once it has gone more than 1 away.
            if((mousePosition - _mainClickPosition).magnitude > 1f)
            {
                _didDragDuringClick = true;
            }
            // A grabbed gizmo in Editing takes the drag over the camera. The camera pans only when
            // the press landed outside, so a drag that started on a widget or the UI with no gizmo
            // does nothing here.
            if(CurrentState == InteractableMapState.Editing && _currentGizmo != null)
            {
                DragGizmo(mousePosition);
            }
            else if (_currentClickType == ClickType.OutSide)
            {
                _iTMCameraService.CameraMovement(mousePosition);
            }
        }
        #endregion

        #region CLICK_DETECTION

        /// <summary>
        /// Detects what has been clicked  and implements the desired behaviour.
        /// </summary>
        private void DetectClick(Vector3 mousePosition)
        {
            GameObject currentObject = DetectClickTarget(mousePosition);
            // UI presses do nothing. Outside presses hide the panel and unselect only in
            // Navigating. Widget presses select unless a route is being edited. Gizmo presses grab
            // only in Editing.
            switch (_currentClickType)
            {
                case ClickType.UI:
                    break;
                case ClickType.OutSide:
                    SignalHub.GetSignal<HideElementPanelSignal>().Dispatch();
                    if (CurrentState == InteractableMapState.Navigating) UnselecWidget();
                    break;
                case ClickType.Widget:
                    if (CurrentState != InteractableMapState.Route) SelectWidgetByObject(currentObject);
                    break;
                case ClickType.Gizmo:
                    if (CurrentState == InteractableMapState.Editing) SelectGizmo(currentObject, mousePosition);
                    break;
                default:
                    break;
            }
        }

        private enum ClickType { UI, OutSide, Widget, Gizmo }

        private enum InteractableMapState { Navigating, Editing, Route }

        /// <summary>
        /// Retreives the GameObject clicked from mouse input.
        /// </summary>
        private GameObject DetectClickTarget(Vector3 mousePosition)
        {
            // A pointer over an EventSystem UI object, or a missing camera, counts as UI, and the
            // map then ignores the press.
            if (EventSystem.current.IsPointerOverGameObject() || _iTMCameraService.Camera == null)
            {
                _currentClickType = ClickType.UI;
                return null;
            }

            Ray ray = _iTMCameraService.Camera.ScreenPointToRay(mousePosition);

            // The ray tests only colliders on the layer named "UI".
            int layerUI = LayerMask.GetMask("UI");
            if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, layerUI))
            {
                // The hit collider's parent is checked for an ElementWidgetView before an
                // InteractableGizmo, then the collider itself for a gizmo. Any other hit, or no
                // hit, is treated as outside.
                if (hit.collider.transform.parent != null)
                {
                    if (hit.collider.transform.parent.TryGetComponent(out ElementWidgetView widgetView))
                    {
                        _currentClickType = ClickType.Widget;
                        return widgetView.gameObject;
                    }
                    else if (hit.collider.transform.parent.TryGetComponent(out InteractableGizmo gizmo))
                    {
                        _currentClickType = ClickType.Gizmo;
                        return gizmo.gameObject;
                    }
                }

                if (hit.collider.transform.TryGetComponent(out InteractableGizmo children))
                {
                    _currentClickType = ClickType.Gizmo;
                    return children.gameObject;
                }
            }

            _currentClickType = ClickType.OutSide;
            return null;
        }

        /// <summary>
        /// Gets the position where click has been done.
        /// </summary>
        private Vector3 GetClickPosition(Vector3 mousePosition)
        {
            Ray ray = _iTMCameraService.Camera.ScreenPointToRay(mousePosition);
            int layerUI = LayerMask.NameToLayer("UI");
            int layerIgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
            // The mask keeps every layer except "UI" and "Ignore Raycast", so the point comes from
            // the map behind widgets and gizmos. With Unity's built-in indices 5 and 2 the mask is
            // ~(32 | 4), that is ~36.
            int layerMask = ~((1 << layerUI) | (1 << layerIgnoreRaycast));

            Vector3 clickPosition = Vector3.zero;
            if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, layerMask))
            {
                clickPosition = hit.point;
            }
            // A ray that hits nothing yields Vector3.zero, so such a click places at the world
            // origin.
            return clickPosition;
        }
        #endregion

        #region NAVIGATION_WIDGET_MANAGEMENT

        private void HandleCustomStateRelease(Vector3 mousePosition)
        {
            if (!_didDragDuringClick && _currentClickType == ClickType.OutSide)
            {
                // A click on the map without a drag appends a node to the end of the selected
                // route; one on the UI or a widget does not.
                CreateNextRoutePointFromClick(_currentElementID.Value, mousePosition);
            }
        }

        /// <summary>
        /// Creates a widget for an element Type at the last clicked position.
        /// </summary>
        public void CreateNewElementByButton(LocalElements element, int prefabIndex = 0)
        {
            // The position is the world point under the last secondary click, or under the last
            // gizmo grab.
            CreateNewElement(element, GetClickPosition(_currentMousePosition), prefabIndex);
        }

        /// <summary>
        /// Creates a widget from saved element data.
        /// </summary>
        public void CreateNewWidgetFromSave(ExerciseElementStruct elementStruct)
        {
            // The widget takes the saved id, and the counter ends past every id loaded so far.
            short nextId = (short)Mathf.Max(_newIdElement, elementStruct.id + 1);
            // The counter is set to the saved id so that CreateNewElement assigns it. Example:
            // counter 3, saved id 7, so the widget gets 7 and the counter ends at 8. With counter
            // 10 and saved id 2, the widget gets 2 and the counter goes back to 10.
            _newIdElement = elementStruct.id;
            if (elementStruct.elementType == LocalElements.Route)
            {
                // The first saved position is the route's own position, and CreateNewElement
                // already adds a node there, so the loop starts at index 1. Four saved positions
                // give one node from creation and three from the loop.
                CreateNewElement(elementStruct.elementType, elementStruct.properties.secondaryProperties[0].position, elementStruct.prefabIndex);
                for (int i = 1; i < elementStruct.properties.secondaryProperties.Count; i++)
                {
                    CreateRouteNode(elementStruct.id, elementStruct.properties.secondaryProperties[i].position);
                }
                // After loading, the route is finalized and the map returns to Navigating with
                // nothing selected.
                SignalHub.GetSignal<FinalizeRouteEditionSignal>().Dispatch(_currentElementID.Value, _currentWidgetID.Value);
                if (CurrentState != InteractableMapState.Navigating)
                {
                    CurrentState = InteractableMapState.Navigating;
                }
                UnselecWidget();
            }
            else
            {
                ElementWidgetView view = CreateNewElement(elementStruct.elementType, elementStruct.transform.position, elementStruct.prefabIndex);
                // Saved rotation is stored as Euler angles and converted to a quaternion here.
                view.InitializeRotation(Quaternion.Euler(elementStruct.transform.rotation));
                view.InitializeScale(elementStruct.transform.scale);
            }
            _newIdElement = nextId;
        }

        /// <summary>
        /// Creates a widget for an element Type and sets up a unique ID.
        /// </summary>
        private ElementWidgetView CreateNewElement(LocalElements element, Vector3 position, int prefabIndex = 0)
        {
            // The factory receives the current counter as the new element's id.
            ElementWidgetView newWidget = _widgetFactory.Create(element, this._newIdElement, position, prefabIndex);
            SignalHub.GetSignal<CreateElementSignal>().Dispatch(element, newWidget.IdElement, prefabIndex);

            // With a duplicate id, the first stored info is kept and the new widget's info is not
            // recorded.
            if (!_widgets.ContainsKey(newWidget.IdElement))
            {
                _widgets.Add(newWidget.IdElement, newWidget.WidgetInfo);
            }
            if (element == LocalElements.Route)
            {
                // A new route gets its first node at its own position.
                CreateRouteNode(newWidget.IdElement, position);
            }
            ScaleWidgetWithZoom(newWidget.IdElement);
            // The counter advances even when the id was a duplicate.
            this._newIdElement++;
            return newWidget;
        }

        /// <summary>
        /// Recieves a GameObject and selects it if it has a widget component.
        /// </summary>
        private void SelectWidgetByObject(GameObject currentObject)
        {
            // Selection goes through the view's Select method rather than calling SelectWidget
            // from here.
            var widget = currentObject.GetComponent<ElementWidgetView>();
            if (widget == null) return;
            widget.Select();
        }

        /// <summary>
        /// Recieves two numbers as ID and apply the logic to select a widget by its ID.
        /// </summary>
        public void SelectWidget(short idElement, short idWidget = 0)
        {
            if (_currentElementID.HasValue)
            {
                // The previously selected widget is reset before the new ids are stored.
                SignalHub.GetSignal<ResetWidgetSignal>().Dispatch(_currentElementID.Value, _currentWidgetID.Value);
            }
            _currentElementID = idElement;
            _currentWidgetID = idWidget;
            SignalHub.GetSignal<SelectWidgetSignal>().Dispatch(idElement, idWidget);

            // Hides element panel after widget selection
            SignalHub.GetSignal<HideElementPanelSignal>().Dispatch();
            // The newly selected widget is rescaled at once.
            ScaleWidgetWithZoom(idElement);
        }

        /// <summary>
        /// Implements the logic to ubselect a widget by its selected element ID.
        /// </summary>
        private void UnselecWidget()
        {
            if (!_currentElementID.HasValue) return;
            // Reset signals go out for the old id. _currentWidgetID keeps its last value.
            OnResetWidget(_currentElementID.Value);
            _currentElementID = null;
        }

        /// <summary>
        /// Scales all widgets based on current zoom.
        /// </summary>
        private void ScaleAllWidgetsWithZoom()
        {
            if (_widgets.Count == 0 || _widgets == null) return;
            foreach (var widget in _widgets)
            {
                this.ScaleWidgetWithZoom(widget.Key);
            }
        }

        /// <summary>
        /// Scales a selected widget by its ID based on zoom.
        /// </summary>
        private void ScaleWidgetWithZoom(short id)
        {
            if (_iTMCameraService.Camera == null) return;
            // InverseLerp maps the orthographic size into 0..1, clamped at both ends. Example:
            // MinZoom 5, MaxZoom 25 and size 10 give 0.25, and any size below 5 gives 0.
            float scale = Mathf.InverseLerp(_iTMCameraService.MinZoom, _iTMCameraService.MaxZoom, _iTMCameraService.Camera.orthographicSize);
            SignalHub.GetSignal<ScaleWidgetWithZoomSignal>().Dispatch(id, _currentWidgetID.Value, scale);
        }

        /// <summary>
        /// Implements the logic to reset a selected widget by its ID.
        /// </summary>
        public void OnResetWidget(short id)
        {
            // Reset info panel
            SignalHub.GetSignal<ResetElementSignal>().Dispatch(id);

            // Sends signal to recieve
            SignalHub.GetSignal<ResetWidgetSignal>().Dispatch(id, _currentWidgetID.Value);
        }

        /// <summary>
        /// Sends a signal based on widget event.
        /// </summary>
        public void OnRemoveWidget(short id)
        {
            // Set Widget to null if is the same
            if (_currentElementID == id)
            {
                // The selection is cleared even if the id is not in the dictionary.
                _currentElementID = null;
            }

            // Removes element from dictionary if exists
            if (_widgets.ContainsKey(id))
            {
                // Signals go out only when the id was present, so a second removal of the same id
                // sends nothing.
                _widgets.Remove(id);

                // Sends signal to recieve
                SignalHub.GetSignal<RemoveWidgetSignal>().Dispatch(id, _currentWidgetID.Value);

                // Unloads element in an apropriate way
                SignalHub.GetSignal<RemoveElementSignal>().Dispatch(id);
            }
        }

        /// <summary>
        /// Implements the logic to shutdown all elements and remove its corresponding widgets by its ID.
        /// </summary>
        public void ShutDownAllWidgets()
        {
            foreach (var widget in _widgets)
            {
                // Each stored widget gets a shutdown signal before the factory itself is shut
                // down.
                SignalHub.GetSignal<ShutDownWidgetSignal>().Dispatch(widget.Key, _currentWidgetID.Value);
            }
            _widgetFactory.ShutDown();
        }

        public void OnEditMode(bool editing)
        {
            // Edit toggles are ignored while a route is edited, so they cannot leave Route.
            if (CurrentState == InteractableMapState.Route) 
                return;
            SignalHub.GetSignal<HideElementPanelSignal>().Dispatch();
            var newState = editing ? InteractableMapState.Editing : InteractableMapState.Navigating;
            if (CurrentState != newState)
            {
                CurrentState = newState;
            }
        }

        private void SelectGizmo(GameObject gizmoObject, Vector3 mousePosition)
        {
            if (CurrentState != InteractableMapState.Editing) return;
            var gizmo = gizmoObject.GetComponent<InteractableGizmo>();
            if (gizmo == null) return;
            _currentMousePosition = mousePosition;
            _currentGizmo = gizmo;
            // The gizmo receives the world point under the cursor from GetClickPosition, not the
            // screen position. DragGizmo does the same.
            _currentGizmo.StartAction(GetClickPosition(mousePosition));
        }

        private void DragGizmo(Vector3 mousePosition)
        {
            _currentGizmo.UpdateAction(GetClickPosition(mousePosition));
        }

        #endregion

        #region ROUTE_NAVIGATION

        /// <summary>
        /// Owns the logic when changing to route edition mode.
        /// </summary>
        public void OnRouteEdition()
        {
            SignalHub.GetSignal<HideElementPanelSignal>().Dispatch();
            // Unlike OnEditMode, this enters Route from any state.
            CurrentState = InteractableMapState.Route;
        }

        public void CreateRouteNode(short idRoute, Vector3 position)
        {
            RouteNodeWidgetView newWidget = _widgetFactory.CreateRouteNode(idRoute, position);
            // The route must already be in the dictionary, or the indexer throws
            // KeyNotFoundException. The node is appended to the end of the route.
            _widgets[idRoute].AddNode(newWidget.WidgetInfo);


            SignalHub.GetSignal<AddEndRouteNodeWidgetSignal>().Dispatch(idRoute, newWidget);
        }

        public void CreateMidRouteNode(short idElementRoute, short idRouteNode, Vector3 position)
        {
            RouteNodeWidgetView newWidget = _widgetFactory.CreateRouteNode(idElementRoute, position);
            newWidget.idRouteNode = idRouteNode;
            // The node is inserted at the given node id, which is first assigned to the new view.
            _widgets[idElementRoute].InsertNode(newWidget.idRouteNode, newWidget.WidgetInfo);

            SignalHub.GetSignal<AddMiddleRouteNodeWidgetSignal>().Dispatch(idElementRoute, newWidget);
        }

        /// <summary>
        /// Sends a signal to route instantiator to create a route node widget.
        /// </summary>
        private void CreateNextRoutePointFromClick(short currentRouteID, Vector3 mousePosition)
        {
            CreateRouteNode(currentRouteID, GetClickPosition(mousePosition));
        }

        public void UpdateNodePosition(short idElement, short idRouteNode )
        {
            SignalHub.GetSignal<UpdateNodePositionSignal>().Dispatch(idElement, idRouteNode);
        }

        public void DeleteRouteNode(short idElement, short idRouteNode)
        {
            // The node is removed from the stored info before the signal goes out. An unknown
            // element id throws KeyNotFoundException.
            _widgets[idElement].RemoveNode(idRouteNode);

            SignalHub.GetSignal<DeleteRouteNodeSignal>().Dispatch(idElement, idRouteNode);
        }

        public void StartRouteEditionFromNode(short idElement, short idRouteNode)
        {
            SignalHub.GetSignal<StartRouteEditionFromNodeSignal>().Dispatch(idElement, idRouteNode);
        }


        #endregion
    }
}
