using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.dalvovo.core.application.managers.exercise;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.core;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.Mvc.Signals;
using Newtonsoft.Json;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Utils;
using SFB;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.TM.Mvc.TrainingManagerMVC
{
    /// <summary>
    /// In charge of receiving the exercise and accessing its data from the Controller and reread the Hooks the Training Manager has and the flags so everything knows what to change
    /// </summary>
    public class TMModel : ScreenModel, ITMModel, IHook
    {
        /// <summary>
        /// Screen shown first, where the user starts a new exercise or opens a saved one.
        /// </summary>
        private const ScreenEnum _START_SCREEN = ScreenEnum.TM_NewLoadExercise;
        private const string _EXERCISESETUPPATH = "tm/exercises";
        public string EXERCISESETUPPATH => _EXERCISESETUPPATH;

        private ExerciseSetup _currentExerciseSetup = new();
        public ExerciseSetup CurrentExerciseSetup => _currentExerciseSetup;

        public event HookReady OnReady;
        public event HookFailed OnFailed;

        public TMModel(IObjectResolver resolver, IFlowManager flowManager,
            ScreenViewDatabase screenViewDatabase) : base(resolver, flowManager, screenViewDatabase)
        {
        }
        
        public string HookName => GetType().Name;

        public override void Initialize()
        {
            LoadScreen(_START_SCREEN);
            OnReady?.Invoke(this);
        }

        public void Shutdown()
        {
        }

        /// <summary>
        /// Each canvas prefab is instantiated through the resolver so its injection runs before
        /// Initialize.
        /// </summary>
        public void LoadCanvas(List<View> canvas)
        {
            foreach (var canvasPrefab in canvas)
            {
                _resolver.Instantiate(canvasPrefab).Initialize();
            }
        }

        /// <summary>
        /// Search Exercise Setup path in the storage of computer 
        /// </summary>
        /// <returns> ExerciseSetup or null if could not find it </returns>
        private ExerciseSetup InitializeExerciseSetup()
        {
            // Single-file picker filtered to the .tm extension, starting in the exercises folder
            // under StreamingAssets.
            var chosenPaths = StandaloneFileBrowser.OpenFilePanel(
                "Open Exercise",
                Path.Combine(UnityEngine.Application.streamingAssetsPath, _EXERCISESETUPPATH),
                "tm",
                false
            );
            var exerciseSetupPath = Path.Combine(chosenPaths);

            // An empty path means no file was chosen, and the caller then keeps the current setup.
            if (exerciseSetupPath == "")
                return null;

            return JsonUtils.LoadFromFile<ExerciseSetup>(exerciseSetupPath);
        }

        /// <summary>
        /// Initialize a ExerciseSetup from Json file, updates the model and call the signal to update the canvas  
        /// </summary>
        public void LoadExerciseSetup()
        {
            // The screen loads before the setup is replaced and before the signal, so the setup
            // views exist to receive the loaded initial config.
            var exerciseSetup = InitializeExerciseSetup();
            if (exerciseSetup != null)
            {
                LoadScreen(ScreenEnum.TM_ExerciseSetup);
                _currentExerciseSetup = exerciseSetup;
                SignalHub.GetSignal<LoadExerciseInitialConfigSignal>().Dispatch(exerciseSetup.exerciseInitialConfig);
            }
        }

        /// <summary>
        /// Initialize a new ExerciseSetup, updates the model and call the signal to update the canvas  
        /// </summary>
        public void NewExerciseSetup()
        {
            // A new setup discards any unsaved current one.
            _currentExerciseSetup = new ExerciseSetup();
            LoadScreen(ScreenEnum.TM_ExerciseSetup);
        }

        /// <summary>
        /// Call TMManager to switch to Editor Scene 
        /// </summary>
        public void GoToEditor()
        {
            _resolver.Resolve<ITMManager>().GoToEditor();
        }

        public void ResetExerciseSetup()
        {
            _currentExerciseSetup = new ExerciseSetup();
        }

        public void UpdateExerciseElements(Dictionary<short, ExerciseElement> elements,
            Dictionary<short, WidgetInfo> transforms)
        {
            _currentExerciseSetup.ElementsToExerciseSetup(elements, transforms);
        }

        public void UpdateExerciseName(string name)
        {
            _currentExerciseSetup.exerciseInitialConfig.exerciseName = name;
        }

        public void UpdateExerciseScenery(string scenery)
        {
            _currentExerciseSetup.exerciseInitialConfig.scenery = scenery;
        }

        public void UpdateEnviroDaytime(DayPhaseType dayphase)
        {
            _currentExerciseSetup.exerciseInitialConfig.dayTime = dayphase;
        }

        public void UpdateEnviroWeather(WeatherType weather)
        {
            _currentExerciseSetup.exerciseInitialConfig.weather = weather;
        }

        public void UpdateEnviroWeatherIntensity(WeatherIntensityType intensity)
        {
            _currentExerciseSetup.exerciseInitialConfig.weatherIntensity = intensity;
        }
    }
}
