/*
 * Serves as the map widget for a single node of a route. Signals are matched on both the element
 * id and the node id, and selection, moves, deletion and route editing are reported to the
 * controller with both ids. Initialize needs Configure to have run first, since it uses the gizmo
 * list that Configure builds.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    public class RouteNodeWidgetView : ElementWidgetView
    {
        public short idRouteNode;

        public void Initialize(short idRouteNode)
        {
            this.idRouteNode = idRouteNode;
            name = $"{idRouteNode}_RouteNode";
            Select();
            OpenSubmenu(false);
            ResetAllGizmos();
        }

        /// <summary>
        /// Both ids must match, so a signal meant for another node of the same route is ignored.
        /// </summary>
        protected override bool IsTargeted(short idElement, short idWidget)
        {
            return IdElement == idElement && idRouteNode == idWidget;
        }

        public override void OnResetWidget()
        {
            base.OnResetWidget();
        }
        
        public override void OnMove()
        {
            base.OnMove();
        }
        
        public override void OnDelete()
        {
            // The controller drops the node data first; ShutDown then unsubscribes and destroys
            // this object.
            _controller.DeleteRouteNode(IdElement, idRouteNode);
            ShutDown();
        }
        
        public override void UpdatePosition(Vector3 mousePosition, bool up = false, bool side = false)
        {
            base.UpdatePosition(mousePosition, up, side);
            // The controller receives the raw mouse position, not the axis-filtered movement that
            // base applied.
            _controller.UpdateNodePosition(IdElement, idRouteNode, mousePosition);
        }
        
        public override void Select()
        {
            _controller.OnSelectWidget(IdElement, idRouteNode);
        }

        public void OnStartRouteEdition()
        {
            _controller.StartRouteEditionFromNode(IdElement, idRouteNode);
            //We need to make the visual interactables of the widget disappear, because we need to edit the route.
            OpenSubmenu(false);
        }
    }
}
