/*
 * Routes input and editing requests from the exercise map to two models: map interaction,
 * selection, widget lifecycle and route editing go to the map model, while route node changes that
 * alter the configuration also reach the configuration model. Most methods forward a single call
 * unchanged, and the controller keeps no state besides the two model references.
 */
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    public class ExerciseMapController
    {
        private readonly ExerciseMapModel _exerciseMapModel;
        private readonly ExerciseConfigurationModel _exerciseConfigurationModel;

        public ExerciseMapController(ExerciseMapModel exerciseMapModel,
            ExerciseConfigurationModel exerciseConfigurationModel)
        {
            _exerciseMapModel = exerciseMapModel;
            _exerciseConfigurationModel = exerciseConfigurationModel;
        }

        /// <summary>
        /// Click, release, wheel and drag handlers pass the mouse input straight through; the
        /// controller does no hit testing itself.
        /// </summary>
        public void HandleMainClick(Vector3 mousePosition)
        {
            _exerciseMapModel.HandleMainClick(mousePosition);
        }

        public void HandleSecondaryClick(Vector3 mousePosition)
        {
            _exerciseMapModel.HandleSecondaryClick(mousePosition);
        }

        public void HandleReleaseClick(Vector3 mousePosition)
        {
            _exerciseMapModel.HandleReleaseClick(mousePosition);
        }

        public void HandleMouseWheel(float axis, Vector3 mousePosition)
        {
            _exerciseMapModel.HandleMouseWheel(axis, mousePosition);
        }

        public void HandleDrag(Vector3 mousePosition)
        {
            _exerciseMapModel.HandleDrag(mousePosition);
        }

        /// <summary>
        /// prefabIndex defaults to 0 when the caller picks no variant.
        /// </summary>
        public void CreateNewElement(LocalElements element, int prefabIndex = 0)
        {
            _exerciseMapModel.CreateNewElementByButton(element, prefabIndex);
        }

        /// <summary>
        /// Rebuilds an element from a saved struct rather than from a button press.
        /// </summary>
        public void CreateNewElementFromSave(ExerciseElementStruct elementStruct)
        {
            _exerciseMapModel.CreateNewWidgetFromSave(elementStruct);
        }

        public void OnRemoveWidget(short idElement)
        {
            _exerciseMapModel.OnRemoveWidget(idElement);
        }

        public void OnResetWidget(short id)
        {
            _exerciseMapModel.OnResetWidget(id);
        }

        public void OnEditMode(bool editing)
        {
            _exerciseMapModel.OnEditMode(editing);
        }

        public void OnRouteEdition()
        {
            _exerciseMapModel.OnRouteEdition();
        }

        public void ShutDownAllWidgets()
        {
            _exerciseMapModel.ShutDownAllWidgets();
        }

        /// <summary>
        /// Selecting without a widget id selects widget 0 of the element.
        /// </summary>
        public void OnSelectWidget(short idElement)
        {
            _exerciseMapModel.SelectWidget(idElement, 0);
        }

        public void OnSelectWidget(short idElement, short idWidget)
        {
            _exerciseMapModel.SelectWidget(idElement, idWidget);
        }

        public void UpdateNodePosition(short idElement, short idRouteNode, Vector3 position)
        {
            _exerciseMapModel.UpdateNodePosition(idElement, idRouteNode);
        }

        /// <summary>
        /// Both models receive the same element and node ids, the map model first and then the
        /// configuration model.
        /// </summary>
        public void DeleteRouteNode(short idElement, short idRouteNode)
        {
            _exerciseMapModel.DeleteRouteNode(idElement, idRouteNode);
            _exerciseConfigurationModel.RemoveRouteNode(idElement, idRouteNode);
        }

        public void StartRouteEditionFromNode(short idElement, short idRouteNode)
        {
            _exerciseMapModel.StartRouteEditionFromNode(idElement, idRouteNode);
        }

        /// <summary>
        /// Unlike deletion, the configuration model is updated before the map model creates the
        /// visible node at the given position.
        /// </summary>
        public void CreateMiddleNode(short idElement, Vector3 position, short idRouteNode)
        {
            _exerciseConfigurationModel.AddMiddleRouteNode(idElement, idRouteNode);
            _exerciseMapModel.CreateMidRouteNode(idElement, idRouteNode, position);
        }
    }
}
