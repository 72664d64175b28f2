/*
 * Sets up the exercise editor's dependency scope. Install registers the serialized assets as
 * instances and the camera service from its prefab. It registers the map and configuration
 * factories, models and controllers as singletons, and the map input as an entry point. It then
 * adds the editor's signals to the global SignalHub. OnDestroy removes those same signals when
 * this component is destroyed, so the signals live for as long as this installer does.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using Dalvovo.Application.PI.TM.Services;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.TM.Mvc
{
    /// <summary>
    /// Registers the exercise editor's map (camera, input, widgets) and element configuration
    /// (elements, events, actions) with their assets, and owns their signals for as long as the
    /// editor scope lives.
    /// </summary>
    public class ExerciseEditorMvcInstaller : InstallerComponent
    {
        /// <summary>
        /// RegisterComponentInNewPrefab instantiates this prefab for the container.
        /// AsImplementedInterfaces exposes it only through its interfaces, not its concrete type.
        /// </summary>
        [SerializeField] private TMCameraService _cameraServicePrefab;
        [SerializeField] private MapElementWidgetConfig _mapElementWidgetConfig;
        [SerializeField] private ElementActionDictionary _actionDictionary;
        /// <summary>
        /// Also the dictionary AddEventDropableList.Initialize looks kinds up in; a kind without an
        /// entry offers no events.
        /// </summary>
        [SerializeField] private ElementEventDictionary _eventDictionary;
        /// <summary>
        /// Groups the action types into categories for the action list.
        /// </summary>
        [SerializeField] private ElementActionCategoriesDictionary _actionCategoriesDictionary;

        public override void Install(IContainerBuilder builder)
        {
            builder.RegisterComponentInNewPrefab(_cameraServicePrefab, Lifetime.Singleton).AsImplementedInterfaces();
            // RegisterInstance injects this same asset object wherever MapElementWidgetConfig is
            // asked for.
            builder.RegisterInstance(_mapElementWidgetConfig);
            builder.RegisterInstance(_actionDictionary);
            builder.RegisterInstance(_eventDictionary);
            builder.RegisterInstance(_actionCategoriesDictionary);

            // Map
            builder.Register<WidgetFactory>(Lifetime.Singleton);
            // Singletons: each type is built once per scope, and every consumer gets that
            // instance.
            builder.Register<ExerciseMapModel>(Lifetime.Singleton);
            builder.Register<ExerciseMapController>(Lifetime.Singleton);
            // RegisterEntryPoint lets VContainer build ExerciseMapInput with the scope and call
            // whichever of its lifecycle interfaces it implements.
            builder.RegisterEntryPoint<ExerciseMapInput>(Lifetime.Singleton);

            // Element configuration; one action factory, shared by the model and the event views.
            builder.Register<ElementFactory>(Lifetime.Singleton);
            // A single instance keeps the ids the model's AddAction takes from CreateElementAction
            // in step with those the event views are given.
            builder.Register<ElementActionFactory>(Lifetime.Singleton);
            builder.Register<ExerciseConfigurationModel>(Lifetime.Singleton);
            builder.Register<ExerciseConfigurationController>(Lifetime.Singleton);

            // The signals are added while the scope is being configured, before anything is
            // resolved from it.
            AddSignals();
        }

        /// <summary>
        /// Each signal added here must have a matching removal in OnDestroy.
        /// </summary>
        private void AddSignals()
        {
            // The signals through RemoveElementSignal belong to the map's widgets, panels and
            // route edition. Those from RemovePropertySignal on are the ones
            // ExerciseConfigurationModel dispatches.
            SignalHub.AddSignal<ShowElementPanelSignal>();
            SignalHub.AddSignal<HideElementPanelSignal>();
            SignalHub.AddSignal<SelectWidgetSignal>();
            SignalHub.AddSignal<RemoveWidgetSignal>();
            SignalHub.AddSignal<ResetWidgetSignal>();
            SignalHub.AddSignal<ShutDownWidgetSignal>();
            SignalHub.AddSignal<ScaleWidgetWithZoomSignal>();
            SignalHub.AddSignal<AddEndRouteNodeWidgetSignal>();
            SignalHub.AddSignal<AddMiddleRouteNodeWidgetSignal>();
            SignalHub.AddSignal<FinalizeRouteEditionSignal>();
            SignalHub.AddSignal<UpdateNodePositionSignal>();
            SignalHub.AddSignal<DeleteRouteNodeSignal>();
            SignalHub.AddSignal<StartRouteEditionFromNodeSignal>();
            SignalHub.AddSignal<CreateElementSignal>();
            SignalHub.AddSignal<ResetElementSignal>();
            SignalHub.AddSignal<RemoveElementSignal>();
            SignalHub.AddSignal<RemovePropertySignal>();
            SignalHub.AddSignal<AddMiddleRouteNodeSignal>();
            SignalHub.AddSignal<RemoveVisualRouteNodeSignal>();
            SignalHub.AddSignal<AddEventSignal>();
            SignalHub.AddSignal<RemoveEventSignal>();
            SignalHub.AddSignal<MoveActionSignal>();
            SignalHub.AddSignal<RemoveActionSignal>();
            SignalHub.AddSignal<UpdateActionMobilitySignal>();
        }

        /// <summary>
        /// Unity calls this when the component is destroyed. It removes each of the 24 signals
        /// AddSignals added, in the same order, so that none outlives the editor.
        /// </summary>
        public void OnDestroy()
        {
            SignalHub.RemoveSignal<ShowElementPanelSignal>();
            SignalHub.RemoveSignal<HideElementPanelSignal>();
            SignalHub.RemoveSignal<SelectWidgetSignal>();
            SignalHub.RemoveSignal<RemoveWidgetSignal>();
            SignalHub.RemoveSignal<ResetWidgetSignal>();
            SignalHub.RemoveSignal<ShutDownWidgetSignal>();
            SignalHub.RemoveSignal<ScaleWidgetWithZoomSignal>();
            SignalHub.RemoveSignal<AddEndRouteNodeWidgetSignal>();
            SignalHub.RemoveSignal<AddMiddleRouteNodeWidgetSignal>();
            SignalHub.RemoveSignal<FinalizeRouteEditionSignal>();
            SignalHub.RemoveSignal<UpdateNodePositionSignal>();
            SignalHub.RemoveSignal<DeleteRouteNodeSignal>();
            SignalHub.RemoveSignal<StartRouteEditionFromNodeSignal>();
            SignalHub.RemoveSignal<CreateElementSignal>();
            SignalHub.RemoveSignal<ResetElementSignal>();
            SignalHub.RemoveSignal<RemoveElementSignal>();
            SignalHub.RemoveSignal<RemovePropertySignal>();
            SignalHub.RemoveSignal<AddMiddleRouteNodeSignal>();
            SignalHub.RemoveSignal<RemoveVisualRouteNodeSignal>();
            SignalHub.RemoveSignal<AddEventSignal>();
            SignalHub.RemoveSignal<RemoveEventSignal>();
            SignalHub.RemoveSignal<MoveActionSignal>();
            SignalHub.RemoveSignal<RemoveActionSignal>();
            SignalHub.RemoveSignal<UpdateActionMobilitySignal>();
        }
    }
}
