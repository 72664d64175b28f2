/*
 * Per-element inspector container. Initialize instantiates the element's properties view and its
 * event list inside _container through the DI resolver, then hides the container. The container
 * shows only while its own element is selected and hides on ResetElementSignal. On
 * RemoveElementSignal it tells the controller, shuts down both children and destroys itself.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using UnityEngine;
using VContainer;
using VContainer.Unity;

public class ElementContainerView : View
{
    /// <summary>
    /// Used to match the selection, reset and remove signals to this container.
    /// </summary>
    private short _elementID;

    private IObjectResolver _objectResolver;
    [SerializeField] private GameObject _eventScrollView;
    [SerializeField] private Transform _container;
    private ElementPropertiesView _propertiesView;
    private ElementEventContainerView _elementEventContainerView;
    private ExerciseConfigurationController _controller;

    [Inject]
    public void Resolve(IObjectResolver objectResolver, ExerciseConfigurationController controller)
    {
        _controller = controller;
        _objectResolver = objectResolver;
    }

    /// <summary>
    /// Only detaches signal listeners; RemoveElement destroys the GameObject.
    /// </summary>
    public override void ShutDown()
    {
        RemoveListeners();
    }

    protected override void AddListeners()
    {
        SignalHub.GetSignal<SelectWidgetSignal>().AddListener(ShowElement);
        SignalHub.GetSignal<ResetElementSignal>().AddListener(UnselectElement);
        SignalHub.GetSignal<RemoveElementSignal>().AddListener(RemoveElement);
    }
    protected override void RemoveListeners()
    {
        SignalHub.GetSignal<SelectWidgetSignal>().RemoveListener(ShowElement);
        SignalHub.GetSignal<ResetElementSignal>().RemoveListener(UnselectElement);
        SignalHub.GetSignal<RemoveElementSignal>().RemoveListener(RemoveElement);
    }

    /// <summary>
    /// Call after injection; it uses _objectResolver and must run once per container.
    /// </summary>
    public void Initialize(short elementID, LocalElements element, GameObject propertyPrefab)
    {
        AddListeners();
        _elementID = elementID;
        // propertyPrefab must carry an ElementPropertiesView, otherwise GetComponent returns null
        // and the next call fails.
        _propertiesView = _objectResolver.Instantiate(propertyPrefab, _container).GetComponent<ElementPropertiesView>();
        _propertiesView.Initialize(elementID, element);
        _elementEventContainerView = _objectResolver.Instantiate(_eventScrollView,_container).GetComponent<ElementEventContainerView>();
        _elementEventContainerView.Initialize(element , elementID);
        ShowContainer(false);
    }

    private void UnselectElement(short elementID)
    {
        if (elementID == _elementID)
        {
            ShowContainer(false);
        }
    }

    private void ShowContainer(bool enable)
    {
        if (_container != null)
        {
            _container.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// Selecting any widget hides every other container. With elements 4 and 7, selecting 7 shows
    /// 7's container and hides 4's. widgetID is not used.
    /// </summary>
    private void ShowElement(short elementID, short widgetID)
    {
        ShowContainer(elementID == _elementID);
    }

    private void RemoveElement(short elementID)
    {
        if (elementID == _elementID)
        {
            // The controller is told first; then the children and listeners are shut down before
            // the GameObject is destroyed.
            _controller.RemoveElement(_elementID);
            _elementEventContainerView.ShutDown();
            _propertiesView.ShutDown();
            ShutDown();
            Destroy(gameObject);
        }
    }
}
