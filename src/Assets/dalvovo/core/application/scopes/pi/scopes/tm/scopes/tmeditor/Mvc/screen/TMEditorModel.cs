/*
 * Drives the training manager editor screen and also acts as a hook. Initialize loads the exercise
 * editor screen and then reports ready, while Shutdown announces the editor's exit by signal. The
 * model instantiates a canvas's views through the container and replays a saved ExerciseSetup as
 * an ordered series of load signals. It saves a setup through JsonUtils to a path the user picks
 * in a file dialog. OnWorkflowStateChange reloads the editor screen on entering Simulation and
 * unsubscribes itself in the same step.
 */
using System.Collections.Generic;
using System.IO;
using Assets.dalvovo.core.application.managers.exercise;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Utils;
using VContainer;
using VContainer.Unity;
using SFB;
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;

namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc.screen
{
    public class TMEditorModel : ScreenModel, ITMEditorModel, IHook
    {
        private const ScreenEnum _START_SCREEN = ScreenEnum.TM_ExerciseEditor;
        /// <summary>
        /// The hook is named after its runtime type, so a subclass reports its own name.
        /// </summary>
        public string HookName => GetType().Name;
        public event HookReady OnReady;
        public event HookFailed OnFailed;

        public TMEditorModel(
            IObjectResolver resolver,
            IFlowManager flowManager,
            ScreenViewDatabase screenViewDatabase
        ) : base(resolver, flowManager, screenViewDatabase)
        { }

        public override void Initialize()
        {
            // OnReady fires only after LoadScreen returns; with no subscribers the
            // null-conditional call does nothing.
            LoadScreen(ScreenEnum.TM_ExerciseEditor);
            OnReady?.Invoke(this);
        }

        public void Shutdown()
        {
            // Shutdown only dispatches the exit signal, so any teardown is done by whatever
            // listens for it.
            SignalHub.GetSignal<ExitTMEditorSignal>().Dispatch();
        }

        public void LoadCanvas(List<View> canvas)
        {
            foreach (View element in canvas)
            {
                // Each view is created through the container so its dependencies are injected, and
                // it is then initialized immediately, in list order.
                _resolver.Instantiate(element).Initialize();
            }
        }

        private void OnWorkflowStateChange(WorkflowState workflowState)
        {
            // Other states are ignored. The handler detaches itself before reloading, so one
            // subscription produces at most one reload.
            if (workflowState == WorkflowState.Simulation)
            {
                _flowManager.OnWorkflowStateChanged -= OnWorkflowStateChange;
                LoadScreen(ScreenEnum.TM_ExerciseEditor);
            }
        }

        /// <summary>
        /// Replays a saved setup as signals in a fixed order. Each element is created first, then
        /// its main properties follow, then the properties of each route node with the node's
        /// index, then each event followed by its own actions. All of these are keyed by the
        /// element id. An empty element list dispatches nothing.
        /// </summary>
        public void LoadExerciseElements(ExerciseSetup exerciseSetup)
        {
            if (exerciseSetup.exerciseElements.elementsList.Count == 0) return;

            foreach (ExerciseElementStruct element in exerciseSetup.exerciseElements.elementsList)
            {
                SignalHub.GetSignal<CreateExerciseElementFromSaveSignal>().Dispatch(element);

                foreach (IndividualProperty property in element.properties.mainProperties)
                {
                    SignalHub.GetSignal<LoadPropertiesFromSaveSignal>().Dispatch(element.id, property);
                }

                // The node index is a short to match the signal's parameter, and index 0 is the
                // first route node. For example, an element with two nodes sends node 0's
                // properties and then node 1's.
                for (short node = 0; node < element.properties.secondaryProperties.Count; node++)
                {
                    foreach (IndividualProperty property in element.properties.secondaryProperties[node].properties)
                    {
                        SignalHub.GetSignal<LoadSecondaryPropertiesFromSaveSignal>().Dispatch(element.id, node, property);
                    }
                }

                foreach (ExerciseEventStruct event_ in element.events)
                {
                    SignalHub.GetSignal<LoadEventFromSaveSignal>().Dispatch(element.id, event_);

                    foreach (ExerciseActionStruct action in event_.actions)
                    {
                        // Each action carries its parent event's type, so listeners can pair it
                        // with the event dispatched just before it.
                        SignalHub.GetSignal<LoadActionFromSaveSignal>().Dispatch(element.id, event_.eventType, action);
                    }
                }
            }
        }

        public void SaveExerciseSetup(ExerciseSetup exerciseSetup, string filePath)
        {
            // The dialog opens in a folder under StreamingAssets built from filePath, suggests the
            // exercise name as the file name and uses the tm extension.
            string writePath =
                StandaloneFileBrowser.SaveFilePanel(
                    "Save Exercise",
                    Path.Combine(UnityEngine.Application.streamingAssetsPath, filePath),
                    exerciseSetup.exerciseInitialConfig.exerciseName,
                    "tm"
                );
            // A cancelled dialog returns an empty path and nothing is written.
            if (writePath == "") return;

            // The whole setup object is handed to JsonUtils.SaveToFile with the chosen path; the
            // final false is passed through unchanged.
            JsonUtils.SaveToFile<ExerciseSetup>(exerciseSetup, writePath, false);
        }
    }
}
