/*
 * Every method hands its arguments unchanged to the same-named method of the configuration model,
 * with no checks of its own. The model keeps the elements by widget id and dispatches the signals.
 * The model's AddMiddleRouteNode and RemoveRouteNode are not forwarded here.
 */
namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    /// <summary>
    /// What the configuration views ask of the exercise's elements, passed to the configuration
    /// model; the map side goes through ExerciseMapController.
    /// </summary>
    public class ExerciseConfigurationController
    {
        /// <summary>
        /// The installer registers both classes as singletons, so this is the one model that every
        /// holder of it shares.
        /// </summary>
        private readonly ExerciseConfigurationModel _model;

        public ExerciseConfigurationController(ExerciseConfigurationModel model)
        {
            _model = model;
        }

        /// <summary>
        /// A repeated id replaces the earlier element, because the model assigns by indexer.
        /// </summary>
        public void CreateElement(LocalElements element, short id, int prefabIndex) => _model.CreateElement(element, id, prefabIndex);

        public void RemoveElement(short id) => _model.RemoveElement(id);

        public void RemoveElementList() => _model.RemoveElementList();

        /// <summary>
        /// The model casts value to string for Name and to bool for Visible, so a value of the
        /// other type throws.
        /// </summary>
        public void UpdateProperty(short id, TMPropertyEnum propertyType, object value) => _model.UpdateProperty(id, propertyType, value);

        /// <summary>
        /// Only Speed is acted on. The element must be a route, and nodeId indexes its node list.
        /// </summary>
        public void UpdateSecondaryProperty(short id, short nodeId, TMPropertyEnum propertyType, string value)
            => _model.UpdateSecondaryProperty(id, nodeId, propertyType, value);

        public void AddRouteNode(short id, short nodeId) => _model.AddRouteNode(id, nodeId);

        /// <summary>
        /// eventName must be the name of a TMEventsEnum member, or nothing is added.
        /// </summary>
        public void AddEvent(string eventName, short id) => _model.AddEvent(eventName, id);

        public void RemoveEvent(TMEventsEnum eventType, short id) => _model.RemoveEvent(eventType, id);

        public void AddAction(TMActionEnum actionType, TMEventsEnum eventType, short id) => _model.AddAction(actionType, eventType, id);

        public void RemoveAction(TMEventsEnum eventType, int index, short id) => _model.RemoveAction(eventType, index, id);

        /// <summary>
        /// move is an offset: index 2 with move -1 swaps the actions at 2 and 1.
        /// </summary>
        public void MoveAction(int move, int index, TMEventsEnum eventType, short id) => _model.MoveAction(move, index, eventType, id);

        /// <summary>
        /// Sends nothing if the element or the event is already gone.
        /// </summary>
        public void UpdateActionMobility(TMEventsEnum eventType, short id) => _model.UpdateActionMobility(eventType, id);

        public void UpdateActionValues(string value, int index, TMEventsEnum eventType, short actionId, short id)
            => _model.UpdateActionValues(value, index, eventType, actionId, id);
    }
}
