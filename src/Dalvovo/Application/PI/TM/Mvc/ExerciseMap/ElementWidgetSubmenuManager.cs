using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    /// <summary>
    /// The submenu on a widget's canvas: its buttons move, rotate, scale or delete the widget
    /// that owns the canvas, or start a route's edition from a route node. A widget offers only
    /// the buttons its prefab gives.
    /// </summary>
    public class ElementWidgetSubmenuManager : MonoBehaviour
    {
        [SerializeField] private GameObject _submenu;
        [SerializeField] private Button _moveButton;
        [SerializeField] private Button _rotateButton;
        [SerializeField] private Button _scaleButton;
        [SerializeField] private Button _deleteButton;
        [SerializeField] private Button _routeButton;

        /// <summary>
        /// Binds the buttons to the owning widget and closes the submenu.
        /// </summary>
        public void Configure()
        {
            var widget = GetComponentInParent<ElementWidgetView>();
            Bind(_moveButton, widget.OnMove);
            Bind(_rotateButton, widget.OnRotate);
            Bind(_scaleButton, widget.OnScale);
            Bind(_deleteButton, widget.OnDelete);
            if (widget is RouteNodeWidgetView node)
                Bind(_routeButton, node.OnStartRouteEdition);
            OpenSubmenu(false);
        }

        public void OpenSubmenu(bool open)
        {
            _submenu.SetActive(open);
        }

        private static void Bind(Button button, UnityAction action)
        {
            if (button == null)
                return;
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(action);
        }
    }
}
