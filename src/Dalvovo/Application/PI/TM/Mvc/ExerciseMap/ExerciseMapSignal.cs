/*
 * Declares signal types, keyed by class, that the map model dispatches through SignalHub; each
 * generic argument list fixes what a dispatch carries.
 */
using Dalvovo.Application.Managers.Mvc;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    public class ShowElementPanelSignal : Signal<Vector3> { };
    public class HideElementPanelSignal : Signal { };
    /// <summary>
    /// The model dispatches the two shorts as an element id, then a widget id.
    /// </summary>
    public class SelectWidgetSignal : Signal<short, short> { };
    public class RemoveWidgetSignal : Signal<short, short> { };
    public class ResetWidgetSignal : Signal<short, short> { };
    public class ShutDownWidgetSignal : Signal<short, short> { };
    public class ScaleWidgetWithZoomSignal : Signal<short, short, float> { };

    /// <summary>
    /// These carry the route's element id and the newly created node view.
    /// </summary>
    public class AddEndRouteNodeWidgetSignal : Signal<short, RouteNodeWidgetView> { };
    public class AddMiddleRouteNodeWidgetSignal : Signal<short, RouteNodeWidgetView> { };
}
