using Dalvovo.Application.Managers.Mvc;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    /// <summary>
    /// The route's element id, then a node id: the selected node, the node moved, deleted or the
    /// one the edition starts from.
    /// </summary>
    public class FinalizeRouteEditionSignal : Signal<short, short> { };
    public class UpdateNodePositionSignal : Signal<short, short> { };
    public class DeleteRouteNodeSignal : Signal<short, short> { };
    public class StartRouteEditionFromNodeSignal : Signal<short, short> { };
}
