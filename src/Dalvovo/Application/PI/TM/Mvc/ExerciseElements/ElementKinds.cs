using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseElements
{
    /// <summary>
    /// A scene object placed on the map, one of its kind's prefabs.
    /// </summary>
    public class ObjectElement : ExerciseElement<ObjectProperty>
    {
        public ObjectElement(ObjectProperty property, LocalElements type, int prefabIndex) : base(property, type, prefabIndex) { }
    }

    /// <summary>
    /// A place and heading where a vehicle starts.
    /// </summary>
    public class SpawnPointElement : ExerciseElement<SpawnPointProperty>
    {
        public SpawnPointElement(SpawnPointProperty property, LocalElements type, int prefabIndex) : base(property, type, prefabIndex) { }
    }

    /// <summary>
    /// A path through the map's route nodes, in order.
    /// </summary>
    public class RouteElement : ExerciseElement<RouteProperty>
    {
        public RouteElement(RouteProperty property, LocalElements type, int prefabIndex) : base(property, type, prefabIndex) { }
    }

    /// <summary>
    /// An area whose enter, stay and leave events run actions.
    /// </summary>
    public class TriggerElement : ExerciseElement<TriggerProperty>
    {
        public TriggerElement(TriggerProperty property, LocalElements type, int prefabIndex) : base(property, type, prefabIndex) { }
    }
}
