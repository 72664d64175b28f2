/*
 * Builds one Unity ToggleGroup of toggles from a list of option strings, labels each toggle
 * through its text child, and reports the chosen option through onSetToggleOn. Toggles are looked
 * up by option text in a dictionary that InitializeToggles rebuilds on each call, after destroying
 * the previous toggles. GetOn returns the option whose toggle is on, or null if none is on.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.dalvovo.core.application.services.GUIService.ScreenViews
{
    public class ExerciseSetupToggleGroup : MonoBehaviour
    {
        private Dictionary<string, Toggle> _toggleDictionary;

        [SerializeField]
        private ToggleGroup _toggleGroup;
        [SerializeField]
        private Toggle _togglePrefab;

        public Action<string> onSetToggleOn;

        public void InitializeToggles(List<string> options)
        {
            if (_toggleDictionary != null)
            {
                ClearToggles();
            }

            _toggleDictionary = new Dictionary<string, Toggle>();

            foreach (var option in options)
            {
                Toggle toggle = Instantiate(_togglePrefab, _toggleGroup.transform);

                toggle.group = _toggleGroup;
                toggle.GetComponentInChildren<TMP_Text>().text = option;

                _toggleDictionary.Add(option, toggle);

                // Each toggle starts off without notifying, and its listener reacts only to
                // turning on, so the toggle being switched off sends nothing.
                toggle.SetIsOnWithoutNotify(false);
                var capturedOption = option; // Capture the current value of 'option'
                toggle.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        onSetToggleOn?.Invoke(capturedOption);
                    }
                });
            }

            // The first option is switched on silently and then announced once by hand. An empty
            // list makes options[0] throw, and a repeated option string has already thrown at the
            // dictionary Add above.
            _toggleDictionary[options[0]].SetIsOnWithoutNotify(true);
            onSetToggleOn?.Invoke(options[0]);
        }

        private void ClearToggles()
        {
            foreach (Toggle toggle in _toggleDictionary.Values)
            {
                Destroy(toggle.gameObject);
            }
        }

        public Toggle GetToggle(string option)
        {
            // Throws KeyNotFoundException for an option that was not passed to the latest
            // InitializeToggles call.
            return _toggleDictionary[option];
        }

        public string GetOn()
        {
            foreach (KeyValuePair<string, Toggle> kvp in _toggleDictionary)
            {
                if (kvp.Value.isOn) return kvp.Key;
            }

            return null;
        }
    }
}
