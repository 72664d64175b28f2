/*
 * Row in an event's action list, with move-up, move-down and remove buttons that call into
 * ExerciseConfigurationController. Every row hears every MoveAction, RemoveAction and
 * UpdateActionMobility signal, so each handler first checks that the signal is for this row. Only
 * then does the row reorder itself, change its buttons or destroy itself. Initialize and ShutDown
 * both ask the controller to recompute mobility for the row's event list.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;
using UnityEngine.UI;
using VContainer;

public class ElementActionView : View
{
    [Header("Action")]
    [SerializeField] private Button _moveUp, _moveDown, _remove;

    protected TMEventsEnum _containerEventType;
    protected short _elementID;
    protected ExerciseConfigurationController _controller;
    protected TMActionEnum _actionType;
    /// <summary>
    /// Assigned by ElementActionFactory from its counter. MoveActionSignal and
    /// UpdateActionMobilitySignal use it to target a single row.
    /// </summary>
    protected short _actionID;

    [Inject]
    public void Resolve(ExerciseConfigurationController controller)
    {
        _controller = controller;
    }

    /// <summary>
    /// Must run after injection because it calls _controller. A second call would add the button
    /// and signal listeners again.
    /// </summary>
    public virtual void Initialize(TMEventsEnum containerEventType, TMActionEnum actionType, short actionID ,short elementID, string[] values)
    {
        // Names the GameObject after its kind and ID, e.g. Timer_3, so rows can be told apart in
        // the hierarchy.
        name = $"{actionType}_{actionID}";
        _elementID = elementID;
        _actionID = actionID;
        _containerEventType = containerEventType;
        _actionType = actionType;
        AddListeners();
        // Asks the controller to recompute button mobility now that this row is in the list.
        _controller.UpdateActionMobility(_containerEventType, _elementID);
    }

    public override void ShutDown()
    {
        RemoveListeners();
        // Unity's Destroy takes effect at the end of the frame, so this row is still a child when
        // the controller recomputes mobility.
        _controller.UpdateActionMobility(_containerEventType, _elementID);
        Destroy(gameObject);
    }

    protected override void AddListeners()
    {
        // -1 moves the row toward a lower sibling index (up) and +1 toward a higher one (down).
        _moveUp.onClick.AddListener(() => { OnMoveAction(-1); });
        _moveDown.onClick.AddListener(() => { OnMoveAction(1); });
        _remove.onClick.AddListener(OnRemoveAction);
        SignalHub.GetSignal<MoveActionSignal>().AddListener(ChangeSiblingIndex);
        SignalHub.GetSignal<RemoveActionSignal>().AddListener(RemoveAction);
        SignalHub.GetSignal<UpdateActionMobilitySignal>().AddListener(ToggleButtonMobility);
    }

    protected override void RemoveListeners()
    {
        // RemoveAllListeners also drops the lambdas added in AddListeners, which cannot be removed
        // by reference.
        _moveUp.onClick.RemoveAllListeners();
        _moveDown.onClick.RemoveAllListeners();
        _remove.onClick.RemoveAllListeners();
        SignalHub.GetSignal<MoveActionSignal>().RemoveListener(ChangeSiblingIndex);
        SignalHub.GetSignal<RemoveActionSignal>().RemoveListener(RemoveAction);
        SignalHub.GetSignal<UpdateActionMobilitySignal>().RemoveListener(ToggleButtonMobility);
    }

    private void OnRemoveAction()
    {
        // Sends the current sibling index rather than the action ID, so RemoveActionSignal is
        // matched by position.
        _controller.RemoveAction(_containerEventType, transform.GetSiblingIndex(), _elementID);
    }

    private void OnMoveAction(int move)
    {
        _controller.MoveAction(move, transform.GetSiblingIndex(), _containerEventType, _elementID);
    }

    /// <summary>
    /// Moves only when element, event type and action ID all match. For example, newIndex 0 puts
    /// this row first, and mobility is then recomputed.
    /// </summary>
    private void ChangeSiblingIndex(TMEventsEnum eventType, short actionID, int newIndex, short elementID)
    {
        if (elementID == _elementID && _containerEventType == eventType && actionID == _actionID)
        {
            transform.SetSiblingIndex(newIndex);
            _controller.UpdateActionMobility(_containerEventType, _elementID);
        }
    }

    /// <summary>
    /// Filters by action ID only. up and down set whether each move button is clickable, e.g.
    /// up=false greys out move-up.
    /// </summary>
    private void ToggleButtonMobility(short actionID, bool up ,bool down)
    {
        if (_actionID == actionID)
        {
            _moveUp.interactable = up;
            _moveDown.interactable = down;
        }
    }

    /// <summary>
    /// Matched by sibling index, not action ID. The row at position index in the given element's
    /// event list shuts itself down.
    /// </summary>
    private void RemoveAction(TMEventsEnum eventType, int index, short elementID)
    {
        if (elementID == _elementID && _containerEventType == eventType && transform.GetSiblingIndex() == index)
        {
            ShutDown();
        }
    }
}
