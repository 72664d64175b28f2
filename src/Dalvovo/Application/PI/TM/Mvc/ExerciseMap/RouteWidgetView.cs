/*
 * The route widget listens to route-node signals shared by every route on the map and acts only on
 * those carrying its own element id. Its node list is the single order the line is drawn in.
 * Inserts and deletes renumber every node so that idRouteNode equals its list index. Zoom scaling
 * and shutdown pass from the route down to each node.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.Managers.Mvc;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    /// <summary>
    /// The widget of a route. It holds the route's node widgets in route order and keeps each
    /// node's id equal to its place as nodes are inserted and deleted, draws the line through
    /// them, starts the map's route edition from a node, and scales and shuts down its nodes
    /// with it.
    /// </summary>
    public class RouteWidgetView : ElementWidgetView
    {
        [SerializeField] private LineRenderer _line;

        /// <summary>
        /// After Renumber, index i holds the node whose idRouteNode is i.
        /// </summary>
        private readonly List<RouteNodeWidgetView> _nodes = new List<RouteNodeWidgetView>();

        public int NodeCount => _nodes.Count;

        /// <summary>
        /// The signals are global, so every route widget hears every dispatch; each handler first
        /// compares idElement with IdElement.
        /// </summary>
        protected override void AddListeners()
        {
            base.AddListeners();
            SignalHub.GetSignal<AddEndRouteNodeWidgetSignal>().AddListener(AddEndNode);
            SignalHub.GetSignal<AddMiddleRouteNodeWidgetSignal>().AddListener(AddMiddleNode);
            SignalHub.GetSignal<DeleteRouteNodeSignal>().AddListener(DeleteNode);
            SignalHub.GetSignal<UpdateNodePositionSignal>().AddListener(UpdateNodePosition);
            SignalHub.GetSignal<StartRouteEditionFromNodeSignal>().AddListener(StartRouteEdition);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            SignalHub.GetSignal<AddEndRouteNodeWidgetSignal>().RemoveListener(AddEndNode);
            SignalHub.GetSignal<AddMiddleRouteNodeWidgetSignal>().RemoveListener(AddMiddleNode);
            SignalHub.GetSignal<DeleteRouteNodeSignal>().RemoveListener(DeleteNode);
            SignalHub.GetSignal<UpdateNodePositionSignal>().RemoveListener(UpdateNodePosition);
            SignalHub.GetSignal<StartRouteEditionFromNodeSignal>().RemoveListener(StartRouteEdition);
        }

        /// <summary>
        /// Appends and redraws without Renumber, so the node keeps the idRouteNode it arrived with.
        /// </summary>
        private void AddEndNode(short idElement, RouteNodeWidgetView node)
        {
            if (idElement != IdElement) return;
            _nodes.Add(node);
            DrawLine();
        }

        /// <summary>
        /// The node's idRouteNode must be from 0 to NodeCount. With nodes 0, 1, 2 and a new node 1,
        /// the old nodes 1 and 2 become 2 and 3.
        /// </summary>
        private void AddMiddleNode(short idElement, RouteNodeWidgetView node)
        {
            if (idElement != IdElement) return;
            _nodes.Insert(node.idRouteNode, node);
            Renumber();
        }

        /// <summary>
        /// Only the list entry is dropped here. Deleting node 1 of nodes 0 to 3 turns nodes 2 and 3
        /// into 1 and 2.
        /// </summary>
        private void DeleteNode(short idElement, short idRouteNode)
        {
            if (idElement != IdElement) return;
            _nodes.RemoveAt(idRouteNode);
            Renumber();
        }

        /// <summary>
        /// The node id is not used; the whole line is redrawn from the current positions.
        /// </summary>
        private void UpdateNodePosition(short idElement, short idRouteNode)
        {
            if (idElement == IdElement) DrawLine();
        }

        private void StartRouteEdition(short idElement, short idRouteNode)
        {
            // Only this route's own edition is started; the node id is not passed on.
            if (idElement == IdElement) _controller.OnRouteEdition();
        }

        private void Renumber()
        {
            // A short counter matches idRouteNode's type.
            for (short i = 0; i < _nodes.Count; i++)
            {
                _nodes[i].idRouteNode = i;
                _nodes[i].name = $"{i}_RouteNode";
            }
            DrawLine();
        }

        private void DrawLine()
        {
            // The count is set first so the line has exactly one point per node. An empty list
            // draws no line.
            _line.positionCount = _nodes.Count;
            _line.SetPositions(_nodes.Select(node => node.WidgetPosition).ToArray());
        }

        public override void UpdateScaleByZoom(float scaleFactor)
        {
            base.UpdateScaleByZoom(scaleFactor);
            _nodes.ForEach(node => node.UpdateScaleByZoom(scaleFactor));
        }

        public override void ShutDown()
        {
            // The nodes are shut down before the route's own base shutdown.
            _nodes.ForEach(node => node.ShutDown());
            base.ShutDown();
        }
    }
}
