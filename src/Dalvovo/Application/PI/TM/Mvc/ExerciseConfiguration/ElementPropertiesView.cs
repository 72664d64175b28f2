/*
 * Base panel for the properties of one exercise element: it shows the ID, name and visibility and
 * forwards each change to the exercise configuration controller under the element ID. Signals are
 * heard by every panel, so each handler first checks the element ID. Saved values come back
 * through a table from property type to setter, which Initialize fills after subscribing the
 * listeners and setting the ID.
 */
using System;
using System.Collections.Generic;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using Dalvovo.Application.Managers.Mvc;
using TMPro;
using UnityEngine.UI;
using VContainer;
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    public abstract class ElementPropertiesView : View
    {
        //General Properties
        [UnityEngine.SerializeField] protected TMP_InputField _nameInput;

        //General Properties
        [UnityEngine.SerializeField] protected TMP_Text _idText;
        [UnityEngine.SerializeField] protected Toggle _visibleToggle;

        /// <summary>
        /// Maps each property type to the setter that applies a saved value; values arrive as
        /// object and each setter casts them, so a saved Name must be a string.
        /// </summary>
        protected Dictionary<TMPropertyEnum, Action<object>> _propertyUpdateFunctions =
            new Dictionary<TMPropertyEnum, Action<object>>();

        protected ExerciseConfigurationController _controller;
        protected short _elementID;

        [Inject]
        public virtual void Resolve(ExerciseConfigurationController controller)
        {
            _controller = controller;
        }

        protected override void AddListeners()
        {
            _nameInput.onSubmit.AddListener(OnChangeName);
            _visibleToggle.onValueChanged.AddListener(OnToggleVisibility);
            SignalHub.GetSignal<RemovePropertySignal>().AddListener(RemoveProperty);
            SignalHub.GetSignal<LoadPropertiesFromSaveSignal>().AddListener(LoadPropertyFromSave);
        }

        protected override void RemoveListeners()
        {
            _nameInput.onSubmit.RemoveListener(OnChangeName);
            _visibleToggle.onValueChanged.RemoveListener(OnToggleVisibility);
            SignalHub.GetSignal<RemovePropertySignal>().RemoveListener(RemoveProperty);
            SignalHub.GetSignal<LoadPropertiesFromSaveSignal>().RemoveListener(LoadPropertyFromSave);
        }


        /// <summary>
        /// Listeners are added first, and the ID is set before the default name and visibility are
        /// pushed, because those pushes send _elementID to the controller. Dictionary.Add throws on
        /// a key already present, so calling Initialize twice on one panel fails.
        /// </summary>
        public virtual void Initialize(short elementID, LocalElements element)
        {
            AddListeners();
            _elementID = elementID;

            // Initialize subviews
            _idText.text = elementID.ToString(); // Read Only
            // For element kind X and ID 3 the default name is "X_3".
            var defaultName = $"{element}_{elementID}";
            OnChangeName(defaultName);
            OnToggleVisibility(true);

            //Load properties
            _propertyUpdateFunctions.Add(TMPropertyEnum.Name, (input) =>
            {
                OnChangeName((string)input);
            });
            _propertyUpdateFunctions.Add(TMPropertyEnum.Visible, (input) =>
            {
                // Compares with the text bool.ToString produces, so "True" turns visibility on and
                // any other text, including "true", turns it off.
                OnToggleVisibility((string)input == "True");
            });
        }

        protected void LoadPropertyFromSave(short elementID, IndividualProperty property)
        {
            if (elementID != _elementID)
                return;

            if (!_propertyUpdateFunctions.ContainsKey(property.propertyType))
            {
                UnityEngine.Debug.LogError(
                    $"Property {property.propertyType.ToString()} doesn't exist in {gameObject.name}");
                return;
            }

            _propertyUpdateFunctions[property.propertyType]?.Invoke(property.value);
        }

        protected virtual void AddSecondaryProperty(short elementID, View secondaryProperty)
        {
            UnityEngine.Debug.LogWarning($"{gameObject.name}" + "doesn't support secondaryProperties");
        }

        /// <summary>
        /// Runs on submit and is also called directly for defaults and saves; setting the field
        /// here makes those direct calls show the same text the controller receives.
        /// </summary>
        protected void OnChangeName(string newName)
        {
            _nameInput.SetTextWithoutNotify(newName);
            _controller.UpdateProperty(_elementID, TMPropertyEnum.Name, newName);
        }

        protected void OnToggleVisibility(bool toggle)
        {
            _visibleToggle.SetIsOnWithoutNotify(toggle);
            _controller.UpdateProperty(_elementID, TMPropertyEnum.Visible, toggle);
        }

        /// <summary>
        /// Only the panel whose element ID matches shuts down and destroys its game object;
        /// ShutDown is virtual, so the subclass's version runs.
        /// </summary>
        protected void RemoveProperty(short elementId)
        {
            if (elementId == _elementID)
            {
                ShutDown();
                Destroy(gameObject);
            }
        }
    }
}
