/*
 * Event list for one element. The add-event drop-down is filled from ElementEventDictionary for
 * the element's kind, and a chosen event name goes to the controller. A row is instantiated
 * whenever AddEventSignal carries this element's ID. Saved events arrive through
 * LoadEventFromSaveSignal, are turned back into their name and go through AddEvent, so saved and
 * user-added events follow the same path.
 */
using TMPro;
using UnityEngine;
using VContainer;
using VContainer.Unity;
using Dalvovo.Application.Managers.Mvc;
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;

public class ElementEventContainerView : View
{
    [SerializeField] private AddEventDropableList _addEvent;
    [SerializeField] private Transform _eventList;
    [SerializeField] private GameObject _eventPrefab;

    private short _elementID;
    private ElementEventDictionary _eventDictionary;
    private ExerciseConfigurationController _controller;
    private IObjectResolver _resolver;

    [Inject]
    public void Resolve(ExerciseConfigurationController controller,IObjectResolver resolver, ElementEventDictionary eventDictionary)
    {
        _eventDictionary = eventDictionary;
        _resolver = resolver;
        _controller = controller;
    }

    /// <summary>
    /// Needs injection first, since it passes _eventDictionary to the drop-down.
    /// </summary>
    public void Initialize(LocalElements elementType, short elementID)
    {
        _addEvent.Initialize(elementType, _eventDictionary);
        _elementID = elementID;
        AddListeners();
    }

    public override void ShutDown()
    {
        RemoveListeners();
        Destroy(this);
    }

    protected override void AddListeners()
    {
        _addEvent.onElementClickedEvent.AddListener(AddEvent);
        SignalHub.GetSignal<AddEventSignal>().AddListener(CreateEvent);
        SignalHub.GetSignal<LoadEventFromSaveSignal>().AddListener(CreateEventFromSave);
    }

    protected override void RemoveListeners()
    {
        _addEvent.onElementClickedEvent.RemoveListener(AddEvent);
        SignalHub.GetSignal<AddEventSignal>().RemoveListener(CreateEvent);
        SignalHub.GetSignal<LoadEventFromSaveSignal>().RemoveListener(CreateEventFromSave);
    }

    // Create a new Event
    private void AddEvent(string eventName)
    {
        // Sends only the event name and element ID; nothing is instantiated here.
        _controller.AddEvent(eventName , _elementID);
    }

    /// <summary>
    /// Every container hears AddEventSignal, and only the matching one instantiates an
    /// ElementEventView. It does this through the resolver so the view's dependencies are injected.
    /// </summary>
    private void CreateEvent(TMEventsEnum eventType, short elementID)
    {
        if (elementID == _elementID)
        {
            ElementEventView instantiatedObject = _resolver.Instantiate(_eventPrefab, _eventList).GetComponent<ElementEventView>();
            instantiatedObject.Initialize(eventType, _elementID);
        }
    }

    private void CreateEventFromSave(short elementID,ExerciseEventStruct exerciseEvent)
    {
        if (elementID == _elementID)
        {
            // Converts the saved enum back to its name so the event goes through the controller
            // like a user pick.
            AddEvent(exerciseEvent.eventType.ToString());
        }
    }
}
