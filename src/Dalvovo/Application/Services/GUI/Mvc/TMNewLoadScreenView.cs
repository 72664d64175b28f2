/*
 * First training-manager screen: one button starts a new exercise setup and the other loads an
 * existing one, each through the injected TMController. Button listeners are added and removed in
 * pairs. Going back leaves the scope rather than moving to another screen.
 */
using Dalvovo.Application.PI.TM.Mvc.TrainingManagerMVC;
using UnityEngine;
using UnityEngine.UI;
using VContainer;

namespace Dalvovo.Application.Services.GUI.Mvc
{
    public class TMNewLoadScreenView : ScreenView
    {
        [SerializeField]
        private Button _newButton = null;
        [SerializeField]
        private Button _loadButton = null;

        public override ScreenEnum ScreenEnum => ScreenEnum.TM_NewLoadExercise;

        [Inject]
        public void Resolve(TMController tmController)
        {
            _screenController = tmController;
        }

        protected override void AddListeners()
        {
            base.AddListeners();

            _newButton.onClick.AddListener(NewExercise);
            _loadButton.onClick.AddListener(LoadExercise);
        }

        /// <summary>
        /// Ignores the target screen and exits the controller's scope instead of calling the base
        /// navigation.
        /// </summary>
        protected override void GoBackScreen(ScreenEnum screenTarget)
        {
            _screenController.ExitScope();
        }

        private void NewExercise()
        {
            ((TMController)_screenController).NewExerciseSetup();
        }

        private void LoadExercise()
        {
            ((TMController)_screenController).LoadExerciseSetup();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            _newButton.onClick.RemoveListener(NewExercise);
            _loadButton.onClick.RemoveListener(LoadExercise);
        }
    }
}
