/*
 * Screen controller for the training manager screens that passes each call unchanged to the model.
 * The calls cover loading canvases, creating, loading or resetting the exercise setup, going to
 * the editor, and updating the exercise name, scenery, day phase, weather and intensity.
 */
using System.Collections.Generic;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PS.Services;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.TrainingManagerMVC
{
    public class TMController : ScreenController
    {
        /// <summary>
        /// Takes the concrete TMModel, which the installer registers as itself as well as its
        /// interfaces; the methods cast the inherited _model back to that type.
        /// </summary>
        public TMController(TMModel tmModel) : base(tmModel)
        {
        }

        public void LoadCanvas(List<View> canvas)
        {
            ((TMModel)_model).LoadCanvas(canvas);
        }

        public void LoadExerciseSetup()
        {
            ((TMModel)_model).LoadExerciseSetup();
        }

        public void NewExerciseSetup()
        {
            ((TMModel)_model).NewExerciseSetup();
        }

        public void GoToEditor()
        {
            ((TMModel)_model).GoToEditor();
        }

        public void ResetExerciseSetup()
        {
            ((TMModel)_model).ResetExerciseSetup();
        }

        public void UpdateExerciseName(string name)
        {
            ((TMModel)_model).UpdateExerciseName(name);
        }

        public void UpdateExerciseScenery(string scenery)
        {
            ((TMModel)_model).UpdateExerciseScenery(scenery);
        }

        public void UpdateEnviroDaytime(DayPhaseType dayphase)
        {
            ((TMModel)_model).UpdateEnviroDaytime(dayphase);
        }

        public void UpdateEnviroWeather(WeatherType weather)
        {
            ((TMModel)_model).UpdateEnviroWeather(weather);
        }

        public void UpdateEnviroWeatherIntensity(WeatherIntensityType intensity)
        {
            ((TMModel)_model).UpdateEnviroWeatherIntensity(intensity);
        }
    }
}
