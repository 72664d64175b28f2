/*
 * Action panel that picks a weather and its intensity with two dropdowns. The weather list comes
 * from the product's available weathers, and the intensity list from the intensities defined for
 * the chosen weather, so choosing a weather rebuilds the intensity list. Weather is sent to the
 * controller as value 0 and intensity as value 1 of this action.
 */
using System;
using System.Linq;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using Dalvovo.Application.Managers.Product;
using Dalvovo.Application.PS.Services;
using TMPro;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    public class WeatherActionView : ElementActionView
    {
        // Weather Action Component
        [UnityEngine.Header("Weather Action")] 
        [UnityEngine.SerializeField] private TMP_Dropdown _weatherDropdown;
        [UnityEngine.SerializeField] private TMP_Dropdown _weatherIntensity;

        private IProductManager _productManager;

        [Inject]
        public void Resolve(IProductManager productManager)
        {
            _productManager = productManager;
        }
        
        /// <summary>
        /// Order matters: InitializeWeatherDropdown already selects a weather, which rebuilds the
        /// intensity list and sends its first intensity. The code below then rebuilds that list
        /// once more and, for a saved action, selects values[1] on top.
        /// </summary>
        public override void Initialize(TMEventsEnum containerEventType, TMActionEnum actionType, short actionID,
            short elementID, string[] values)
        {
            base.Initialize(containerEventType, actionType, actionID, elementID, values);
            InitializeWeatherDropdown(values);

            if (values == null)
            {
                InitializeIntensityDropdown(_weatherDropdown.options[0].text);
                return;
            }

            // The intensity list of the weather shown starts on its first option, and the saved
            // intensity is then selected again; one the weather does not offer keeps the first.
            InitializeIntensityDropdown(_weatherDropdown.options[_weatherDropdown.value].text);
            // Example: a saved intensity matching the third option apart from case gives 2; no
            // match gives -1, raised to 0.
            var savedIntensity = Math.Max(0, _weatherIntensity.options.FindIndex(option =>
                string.Equals(option.text, values[1], StringComparison.OrdinalIgnoreCase)));
            _weatherIntensity.SetValueWithoutNotify(savedIntensity);
            SelectIntensity(savedIntensity);
        }

        protected override void AddListeners()
        {
            _weatherDropdown.onValueChanged.AddListener(SelectWeather);
            _weatherIntensity.onValueChanged.AddListener(SelectIntensity);
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            _weatherDropdown.onValueChanged.RemoveListener(SelectWeather);
            _weatherIntensity.onValueChanged.RemoveListener(SelectIntensity);
            base.RemoveListeners();
        }

        private void InitializeWeatherDropdown(string[] values)
        {
            _weatherDropdown.ClearOptions();
            _weatherDropdown.AddOptions(_productManager.Info.EnvironmentAvailability.Weathers.Select(n=>n.ToString()).ToList());
         
            if (values == null)
            {
                SelectWeather(0);
                return;
            }
            
            // A saved weather missing from the product options falls back to the first weather,
            // as a new action does.
            var initDropdown = Math.Max(0,
                _weatherDropdown.options.FindIndex(option =>
                    string.Equals(option.text, values[0], StringComparison.OrdinalIgnoreCase)));
            _weatherDropdown.SetValueWithoutNotify(initDropdown);
            SelectWeather(initDropdown);
        }

        private void InitializeIntensityDropdown(string weather)
        {
            _weatherIntensity.ClearOptions();

            // Parses the option text back to WeatherType ignoring case; text that does not parse
            // logs an error and leaves the intensity list empty, with nothing sent.
            if (!Enum.TryParse<WeatherType>(weather, true, out var weatherEnum))
            {
                UnityEngine.Debug.LogError($"Valor inválido para WeatherType: '{weather}'");
                return;
            }
            
            // A weather without an entry in the intensity table gets a warning and an empty list;
            // otherwise the first intensity is selected and sent.
            if (EnvironmentData.IntensityWeatherAvailable.TryGetValue(weatherEnum,
                    out var availableIntensities))
            {
                _weatherIntensity.AddOptions(availableIntensities.Select(n => n.ToString()).ToList());
                SelectIntensity(0);
            }
            else
            {
                UnityEngine.Debug.LogWarning($"No hay intensidades definidas para WeatherType '{weatherEnum}'.");
            }
        }


        /// <summary>
        /// Choosing a weather resets the intensity to its first option before the weather itself is
        /// sent, so the controller receives value 1 and then value 0.
        /// </summary>
        private void SelectWeather(int selected)
        {
            var weather = _weatherDropdown.options[selected].text;

            InitializeIntensityDropdown(weather);

            _controller.UpdateActionValues(weather, 0, _containerEventType, _actionID, _elementID);
        }

        /// <summary>
        /// The index must lie within the current intensity options.
        /// </summary>
        private void SelectIntensity(int selected)
        {
            var intensity = _weatherIntensity.options[selected].text;

            _controller.UpdateActionValues(intensity, 1, _containerEventType, _actionID, _elementID);
        }
    }
}
