/*
 * One event row inside an element's event list, holding that event's actions. Picking an action in
 * the drop-down, or loading one from a save, parses the action kind and registers it with
 * ExerciseConfigurationController. ElementActionFactory then instantiates the action row under
 * _actionList with any saved values. Removal takes two steps: the remove button asks the
 * controller, and the row destroys itself only on a RemoveEventSignal for its own event type and
 * element ID.
 */
using TMPro;
using UnityEngine;
using VContainer;
using Dalvovo.Application.Managers.Mvc;
using UnityEngine.UI;
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;
using Dalvovo.Application.PI.TM.Mvc;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;

public class ElementEventView : View
{
    [SerializeField] private ExcerciseDropableList _addAction;
    [SerializeField] private Button _removeButton;
    [SerializeField] private Transform _actionList;
    [SerializeField] private TMP_Text _eventName;
    [SerializeField] private GameObject _actionPrefab;
    private TMEventsEnum _eventType;
    private short _elementID;
    private ElementActionCategoriesDictionary _elementActionCategories;
    private ElementActionFactory _actionFactory;
    private ExerciseConfigurationController _controller;

    [Inject]
    public void Resolve(ExerciseConfigurationController controller, ElementActionFactory actionFactory, ElementActionCategoriesDictionary elementActionCategories)
    {
        _elementActionCategories = elementActionCategories;
        _actionFactory = actionFactory;
        _controller = controller;
    }

    /// <summary>
    /// Needs injection first; the header shows the event enum name in upper case.
    /// </summary>
    public void Initialize(TMEventsEnum eventType, short elementID)
    {
        _elementID = elementID;
        _eventType= eventType;
        _eventName.text = eventType.ToString().ToUpper();
        _addAction.InitializeDropableList(_elementActionCategories);
        AddListeners();
    }

    public override void ShutDown()
    {
        RemoveListeners();
        Destroy(gameObject);
    }

    protected override void AddListeners()
    {
        // The lambda cannot be removed by reference, which is why RemoveListeners clears all
        // listeners on this event.
        _addAction.onSubElementClickedEvent.AddListener((action) => { AddAction(action); });
        _removeButton.onClick.AddListener(OnRemoveEvent);
        SignalHub.GetSignal<RemoveEventSignal>().AddListener(RemoveEvent);
        SignalHub.GetSignal<LoadActionFromSaveSignal>().AddListener(LoadActionFromSave);
    }

    protected override void RemoveListeners()
    {
        _addAction.onSubElementClickedEvent.RemoveAllListeners();
        _removeButton.onClick.RemoveListener(OnRemoveEvent);
        SignalHub.GetSignal<RemoveEventSignal>().RemoveListener(RemoveEvent);
        SignalHub.GetSignal<LoadActionFromSaveSignal>().RemoveListener(LoadActionFromSave);
    }

    /// <summary>
    /// action may be a path joined by '&amp;', and only the last token is the action name, e.g.
    /// "Media&amp;Video" parses to TMActionEnum.Video. A name that is not an enum member logs an
    /// error, and nothing is registered or created.
    /// </summary>
    private void AddAction(string action , string[] values = null)
    {
        string[] TokenizedString = action.Split('&');
        if (!System.Enum.TryParse(TokenizedString[^1], out TMActionEnum actionEnum))
        {
            Debug.LogError($"{TokenizedString[^1]} doesn't exist in ExerciseActionEnum");
            return;
        }
        // The controller is told before the view exists, so the model entry comes before the row.
        _controller.AddAction(actionEnum ,_eventType, _elementID);
        CreateAction(actionEnum, values);
    }

    private void OnRemoveEvent()
    {
        _controller.RemoveEvent(_eventType, _elementID);
    }

    private void CreateAction(TMActionEnum actionEnum, string[] values)
    {
        _actionFactory.InstantiateElementAction(actionEnum,_actionList,_eventType, _elementID, values);
    }

    /// <summary>
    /// Saved actions reuse AddAction with the enum name and saved values, so they are registered
    /// with the controller like picked ones.
    /// </summary>
    private void LoadActionFromSave(short elementID, TMEventsEnum eventType , ExerciseActionStruct action)
    {
        if(eventType == _eventType && elementID == _elementID)
        {
            AddAction(action.actionType.ToString(), action.values);
        }
    }

    /// <summary>
    /// Only the row whose event type and element ID both match destroys itself.
    /// </summary>
    private void RemoveEvent(TMEventsEnum eventType, short elementID)
    {
        if(eventType == _eventType && elementID == _elementID)
        {
            ShutDown();
        }
    }
}
