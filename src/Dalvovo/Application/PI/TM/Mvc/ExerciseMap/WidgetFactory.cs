using System.Collections.Generic;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Services;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    /// <summary>
    /// Builds the map widgets from the widget config through the resolver, so they get their
    /// controller, seen with the map camera; a route node is numbered after the nodes its route
    /// already has. ShutDown closes whatever it built that is still there.
    /// </summary>
    public class WidgetFactory
    {
        private readonly IObjectResolver _resolver;
        private readonly MapElementWidgetConfig _config;
        private readonly ITMCameraService _cameraService;
        private readonly List<ElementWidgetView> _widgets = new List<ElementWidgetView>();
        private readonly Dictionary<short, RouteWidgetView> _routes = new Dictionary<short, RouteWidgetView>();

        public WidgetFactory(IObjectResolver resolver, MapElementWidgetConfig config, ITMCameraService cameraService)
        {
            _resolver = resolver;
            _config = config;
            _cameraService = cameraService;
        }

        /// <summary>
        /// The kind's prefab at prefabIndex goes to the widget; kinds without prefabs get none.
        /// </summary>
        public ElementWidgetView Create(LocalElements element, short id, Vector3 position, int prefabIndex)
        {
            var data = _config.elementsDictionary[element];
            var widget = _resolver.Instantiate(data.elementWidget);
            var prefab = data.prefabs != null && prefabIndex < data.prefabs.Length ? data.prefabs[prefabIndex] : null;
            widget.Configure(id, element, position, Sprites(data), _cameraService.Camera, Scales(data), prefab);
            _widgets.Add(widget);
            if (widget is RouteWidgetView route)
                _routes[id] = route;
            return widget;
        }

        /// <summary>
        /// The node is numbered as the last of its route and selects itself.
        /// </summary>
        public RouteNodeWidgetView CreateRouteNode(short idRoute, Vector3 position)
        {
            var data = _config.elementsDictionary[LocalElements.Route];
            var node = _resolver.Instantiate(_config.routeNodeWidget);
            node.Configure(idRoute, LocalElements.Route, position, Sprites(data), _cameraService.Camera, Scales(data));
            _widgets.Add(node);
            node.Initialize((short)_routes[idRoute].NodeCount);
            return node;
        }

        public void ShutDown()
        {
            foreach (var widget in _widgets)
            {
                if (widget != null)
                    widget.ShutDown();
            }
            _widgets.Clear();
            _routes.Clear();
        }

        private static Sprite[] Sprites(MapElementData data) => new[] { data.sprite, data.spriteHover };

        private static Vector3[] Scales(MapElementData data) => new[] { data.minScale, data.maxScale };
    }
}
