/*
 * Root canvas of the editor's element-creation UI. It owns the primary element panel and a
 * secondary panel for picking among prefab variants. ShowElementPanelSignal opens the primary
 * panel at the mouse position. Picking an element either has ExerciseMapController create it with
 * prefab index 0 or, when the element has several prefabs, opens the secondary panel, whose choice
 * supplies the index. Saved elements arrive through CreateExerciseElementFromSaveSignal and go
 * straight to the controller. ExitTMEditorSignal tears the canvas down.
 */
using UnityEngine;
using System.Collections.Generic;
using VContainer;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;

public class ElementCanvasView : View
{
    private ExerciseMapController _controller;
    private MapElementWidgetConfig _elementWidgetConfig;
    [SerializeField] private ElementPanelView _elementPanelView;
    [SerializeField] private ElementSecondaryPanelView _elementSecondaryPanelView;

    [Inject]
    private void Resolve(ExerciseMapController controller, MapElementWidgetConfig elementWidgetConfig)
    {
        _controller = controller;
        _elementWidgetConfig = elementWidgetConfig;
    }

    /// <summary>
    /// Needs injection first. Collects the element kind from each config entry, and the primary
    /// panel offers exactly these kinds.
    /// </summary>
    public override void Initialize()
    {
        List<LocalElements> elementTypes = new List<LocalElements>();
        foreach (var item in _elementWidgetConfig.elementsDictionary)
        {
            elementTypes.Add(item.Value.element);
        }

        // An empty config returns before AddListeners, so the canvas then ignores every signal.
        if (elementTypes == null || elementTypes.Count == 0)
        {
            Debug.LogError($"[{this}]No local elements found in : {_elementWidgetConfig.name}");
            return;
        }
        _elementPanelView.Initialize(elementTypes.ToArray());
        _elementSecondaryPanelView.Initialize();
        // Both panels stay hidden until ShowElementPanelSignal arrives.
        _elementPanelView?.HidePanel();
        _elementSecondaryPanelView?.HidePanel();
        AddListeners();
    }

    public override void ShutDown()
    {
        RemoveListeners();
        _elementPanelView?.ShutDown();
        _elementSecondaryPanelView?.ShutDown();
        // Also has the controller shut down every widget it manages.
        _controller.ShutDownAllWidgets();
        Destroy(gameObject);
    }

    protected override void AddListeners()
    {
        SignalHub.GetSignal<ShowElementPanelSignal>().AddListener(ShowElementPanel);
        SignalHub.GetSignal<HideElementPanelSignal>().AddListener(HideElementPanels);
        SignalHub.GetSignal<CreateExerciseElementFromSaveSignal>().AddListener(CreateNewElementFromSave);
        // Exiting the editor runs ShutDown, which removes these listeners and destroys the canvas.
        SignalHub.GetSignal<ExitTMEditorSignal>().AddListener(ShutDown);
        _elementPanelView.onCreateElement += CreateNewElement;
        _elementSecondaryPanelView.onCreateElement += CreateNewElementFromSecondaryPanel;
    }

    protected override void RemoveListeners()
    {
        SignalHub.GetSignal<ShowElementPanelSignal>().RemoveListener(ShowElementPanel);
        SignalHub.GetSignal<HideElementPanelSignal>().RemoveListener(HideElementPanels);
        SignalHub.GetSignal<CreateExerciseElementFromSaveSignal>().RemoveListener(CreateNewElementFromSave);
        SignalHub.GetSignal<ExitTMEditorSignal>().RemoveListener(ShutDown);
        _elementPanelView.onCreateElement -= CreateNewElement;
        _elementSecondaryPanelView.onCreateElement -= CreateNewElementFromSecondaryPanel;
    }


    /// <summary>
    /// Opening the primary panel also closes any secondary panel left open by an earlier pick.
    /// </summary>
    private void ShowElementPanel(Vector3 mousePosition)
    {
        _elementPanelView?.ShowPanel(mousePosition);
        _elementSecondaryPanelView?.HidePanel();
    }

    private void HideElementPanels()
    {
        _elementPanelView?.HidePanel();
        _elementSecondaryPanelView?.HidePanel();
    }

    /// <summary>
    /// secondaryPanelPosition is where the variant panel opens. An entry with 3 prefabs opens that
    /// panel. An entry with 1 prefab, or none, creates the element directly with index 0. An
    /// element missing from the config only logs a warning and is still created with index 0.
    /// </summary>
    private void CreateNewElement(LocalElements element ,Vector3 secondaryPanelPosition)
    {
        // Check if the element has multiple prefabs
        if (_elementWidgetConfig.elementsDictionary.TryGetValue(element, out MapElementData data))
        {
            if (data.prefabs != null && data.prefabs.Length > 1)
            {
                // If it has multiple prefabs, spawn the secondary panel
                _elementSecondaryPanelView.ShowPanel(secondaryPanelPosition, data);
                return;
            }
        }
        else
        {
            Debug.LogWarning($"Element '{element}' not found in config.");
        }
        // If it doesn't have multiple prefabs, create the element directly
        _controller.CreateNewElement(element, 0);
        HideElementPanels();
    }

    /// <summary>
    /// prefabIndex is the variant chosen in the secondary panel and is passed to the controller
    /// unchanged.
    /// </summary>
    private void CreateNewElementFromSecondaryPanel(LocalElements element ,int prefabIndex)
    {
        _controller.CreateNewElement(element, prefabIndex);
        HideElementPanels();
    }

    /// <summary>
    /// Skips both panels and leaves their visibility unchanged.
    /// </summary>
    private void CreateNewElementFromSave(ExerciseElementStruct elementStruct)
    {
        _controller.CreateNewElementFromSave(elementStruct);
    }
}
