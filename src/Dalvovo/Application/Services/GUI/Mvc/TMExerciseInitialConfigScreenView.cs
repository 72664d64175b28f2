/*
 * Screen view for the initial setup of a training exercise: its name, scenery, time of day,
 * weather and weather intensity. Initialize fills the scenery, daytime and weather toggle groups
 * from the product information. Each selection or name edit is passed to the TMController injected
 * through Resolve. A LoadExerciseInitialConfigSignal fills the controls from an existing setup.
 * Going back resets the controller's setup, and going forward opens the editor.
 */
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.Mvc.Signals;
using Assets.dalvovo.core.application.services.GUIService.ScreenViews;
using Newtonsoft.Json.Linq;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.TrainingManagerMVC;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Utils;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VContainer;
using Dalvovo.Application.Managers.Product;

namespace Dalvovo.Application.Services.GUI.Mvc
{
    public class TMExerciseInitialConfigScreenView : ScreenView
    {
        [Header("Setup Screen View")]
        [SerializeField]
        private TMP_InputField _inputName = null;

        [SerializeField]
        private ExerciseSetupToggleGroup _sceneryToggleGroup = null;

        [SerializeField]
        private ExerciseSetupToggleGroup _daytimeToggleGroup = null;

        [SerializeField]
        private ExerciseSetupToggleGroup _weatherToggleGroup = null;

        [SerializeField]
        private ExerciseSetupToggleGroup _weatherIntensityToggleGroup = null;

        public override ScreenEnum ScreenEnum => ScreenEnum.TM_ExerciseSetup;

        private Managers.Product.IProductManager _productManager = null;

        /// <summary>
        /// Stores the controller as the base screen controller, and the casts to TMController in
        /// the handlers depend on it.
        /// </summary>
        [Inject]
        public void Resolve(TMController tmController, Managers.Product.IProductManager productManager)
        {
            _screenController = tmController;
            _productManager = productManager;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Daytime and weather labels come from enum values via ToString, so the handlers can
            // turn them back with Enum.Parse. The intensity group is left empty here and is filled
            // only when a weather is selected.
            _sceneryToggleGroup.InitializeToggles(_productManager.Info.SceneryAvailable);

            _daytimeToggleGroup.InitializeToggles(_productManager.Info.EnvironmentAvailability.DayPhases
                .Select(n => n.ToString()).ToList());

            _weatherToggleGroup.InitializeToggles(_productManager.Info.EnvironmentAvailability.Weathers
                .Select(n => n.ToString()).ToList());

            InitializeInputname();
        }

        protected override void AddListeners()
        {
            base.AddListeners();

            _sceneryToggleGroup.onSetToggleOn += OnScenerySelected;
            _daytimeToggleGroup.onSetToggleOn += OnDaytimeSelected;
            _weatherToggleGroup.onSetToggleOn += OnWeatherSelected;
            _weatherIntensityToggleGroup.onSetToggleOn += OnWeatherIntensitySelected;
            _inputName.onEndEdit.AddListener(OnSubmitName);

            // Subscribed here and released in RemoveListeners, so the screen responds to the
            // signal only while its listeners are active.
            SignalHub.GetSignal<LoadExerciseInitialConfigSignal>()
                .AddListener(LoadExerciseSetup);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            _sceneryToggleGroup.onSetToggleOn -= OnScenerySelected;
            _daytimeToggleGroup.onSetToggleOn -= OnDaytimeSelected;
            _weatherToggleGroup.onSetToggleOn -= OnWeatherSelected;
            _weatherIntensityToggleGroup.onSetToggleOn -= OnWeatherIntensitySelected;
            _inputName.onEndEdit.RemoveListener(OnSubmitName);

            SignalHub.GetSignal<LoadExerciseInitialConfigSignal>()
                .RemoveListener(LoadExerciseSetup);
        }

        /// <summary>
        /// Discards the controller's partly built setup before the base navigation takes place.
        /// </summary>
        protected override void GoBackScreen(ScreenEnum screenTarget)
        {
            ((TMController)_screenController).ResetExerciseSetup();
            base.GoBackScreen(screenTarget);
        }

        /// <summary>
        /// Does not call the base method: whatever the target screen, moving on goes through the
        /// controller's editor transition.
        /// </summary>
        protected override void GoForwardScreen(ScreenEnum screenTarget)
        {
            ((TMController)_screenController).GoToEditor();
        }

        /// <summary>
        /// Weather is set before intensity because only OnWeatherSelected builds the intensity
        /// toggles. Each lookup needs the saved value to match a toggle label, which for enums is
        /// the value's name.
        /// </summary>
        private void LoadExerciseSetup(ExerciseInitialConfig exerciseSetup)
        {
            _inputName.text = exerciseSetup.exerciseName;

            _sceneryToggleGroup.GetToggle(exerciseSetup.scenery).isOn = true;
            _daytimeToggleGroup.GetToggle(exerciseSetup.dayTime.ToString()).isOn = true;
            _weatherToggleGroup.GetToggle(exerciseSetup.weather.ToString()).isOn = true;
            _weatherIntensityToggleGroup.GetToggle(exerciseSetup.weatherIntensity.ToString()).isOn = true;
        }

        private void InitializeInputname()
        {
            // Calling OnSubmitName directly sends the default name to the controller, so the setup
            // has a name even if the field is never edited.
            _inputName.text = "Ejercicio";
            OnSubmitName(_inputName.text);
        }

        private void OnScenerySelected(string scenery)
        {
            ((TMController)_screenController).UpdateExerciseScenery(scenery);
        }

        private void OnSubmitName(string name)
        {
            ((TMController)_screenController).UpdateExerciseName(name);
        }

        private void OnDaytimeSelected(string daytime)
        {
            ((TMController)_screenController).UpdateEnviroDaytime(Enum.Parse<DayPhaseType>(daytime));
        }

        private void OnWeatherSelected(string weather)
        {
            // Intensity choices depend on the weather: each weather selection rebuilds the
            // intensity toggles from that weather's table before the controller is updated.
            var intensitiesAvailables = EnvironmentData.IntensityWeatherAvailable[Enum.Parse<WeatherType>(weather)];
            _weatherIntensityToggleGroup.InitializeToggles(intensitiesAvailables.Select(n => n.ToString()).ToList());
            ((TMController)_screenController).UpdateEnviroWeather(Enum.Parse<WeatherType>(weather));
        }

        private void OnWeatherIntensitySelected(string intensity)
        {
            ((TMController)_screenController).UpdateEnviroWeatherIntensity(Enum.Parse<WeatherIntensityType>(intensity));
        }
    }
}
