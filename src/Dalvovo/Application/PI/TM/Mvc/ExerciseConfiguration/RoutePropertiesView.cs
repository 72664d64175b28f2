/*
 * Element panel for a route that also owns one child panel per route node. When a node is added at
 * the end or in the middle of this route, it instantiates a node panel under itself through the
 * resolver. It then initializes that panel with the node ID and registers the node with the
 * controller.
 */
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    public class RoutePropertiesView : ElementPropertiesView
    {
        [UnityEngine.SerializeField] private RouteNodePropertiesView _routeNodePropertiesPrefab;

        private IObjectResolver _resolver;

        [Inject]
        public void Resolve(IObjectResolver resolver)
        {
            _resolver = resolver;
        }

        /// <summary>
        /// Hidden node panels are inactive, which is why GetComponentsInChildren is called with
        /// includeInactive set to true.
        /// </summary>
        public override void ShutDown()
        {
            RemoveListeners();
            // The node panels go with the route's panel, so they must stop listening with it.
            foreach (var nodeProperties in GetComponentsInChildren<RouteNodePropertiesView>(true)) nodeProperties.ShutDown();
        }

        public override void Initialize()
        {
            AddListeners();
        }

        /// <summary>
        /// AddListeners is virtual, so the base Initialize(elementID, element) also subscribes
        /// these route-node signals.
        /// </summary>
        protected override void AddListeners()
        {
            SignalHub.GetSignal<AddEndRouteNodeWidgetSignal>().AddListener(OnAddRouteNodeProperty);
            SignalHub.GetSignal<AddMiddleRouteNodeSignal>().AddListener(AddMiddleRouteNodeProperty);
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            SignalHub.GetSignal<AddEndRouteNodeWidgetSignal>().RemoveListener(OnAddRouteNodeProperty);
            SignalHub.GetSignal<AddMiddleRouteNodeSignal>().RemoveListener(AddMiddleRouteNodeProperty);
            base.RemoveListeners();
        }


        private void OnAddRouteNodeProperty(short elementID, RouteNodeWidgetView nodeWidget)
        {
            if (elementID != _elementID)
                return;

            var routeNodeProperty = _resolver.Instantiate(_routeNodePropertiesPrefab, gameObject.transform);
            routeNodeProperty.Initialize(elementID, nodeWidget.idRouteNode);
            _controller.AddRouteNode(elementID, nodeWidget.idRouteNode);
        }

        /// <summary>
        /// A middle node arrives with its ID, and the same signal makes the existing node panels of
        /// this route shift their IDs up.
        /// </summary>
        private void AddMiddleRouteNodeProperty(short elementID, short nodeID)
        {
            if (elementID != _elementID)
                return;
            var routeNodeProperty = _resolver.Instantiate(_routeNodePropertiesPrefab, gameObject.transform);
            routeNodeProperty.Initialize(elementID, nodeID);
            _controller.AddRouteNode(elementID, nodeID);
        }
    }
}
