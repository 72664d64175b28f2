/*
 * Action panel that picks a day phase: its dropdown lists the product's available day phases, and
 * each selection is sent to the controller as value 0 of this action.
 */
using System;
using System.Linq;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc;
using Dalvovo.Application.Managers.Product;
using TMPro;
using VContainer;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    public class HourActionView : ElementActionView
    {
        [UnityEngine.Header("Weather Action")] 
        [UnityEngine.SerializeField] private TMP_Dropdown _dayTimeDropdown;
        
        private IProductManager _productManager;

        [Inject]
        public void Resolve(IProductManager productManager)
        {
            _productManager = productManager;
        }
        
        public override void Initialize(TMEventsEnum containerEventType, TMActionEnum actionType, short actionID,
            short elementID, string[] values)
        {
            base.Initialize(containerEventType, actionType, actionID, elementID, values);
            InitializeDaytimeDropdown(values);
        }

        protected override void AddListeners()
        {
            _dayTimeDropdown.onValueChanged.AddListener(SelectDaytime);
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            _dayTimeDropdown.onValueChanged.RemoveListener(SelectDaytime);
            base.RemoveListeners();
        }

        /// <summary>
        /// The options are rebuilt from the product info each time. A new action (values null)
        /// selects the first phase, while a saved one looks up its stored text in values[0].
        /// </summary>
        private void InitializeDaytimeDropdown(string[] values)
        {
            _dayTimeDropdown.ClearOptions();
            _dayTimeDropdown.AddOptions(_productManager.Info.EnvironmentAvailability.DayPhases.Select(n=>n.ToString()).ToList());
            
            if (values == null)
            {
                SelectDaytime(0);
                return;
            }
            
            // A saved phase that is not among the options falls back to the first phase, as a
            // new action does.
            var initDropdown = Math.Max(0,
                _dayTimeDropdown.options.FindIndex(option =>
                    string.Equals(option.text, values[0], StringComparison.OrdinalIgnoreCase)));
            // SetValueWithoutNotify keeps onValueChanged from calling SelectDaytime, which then
            // runs once explicitly. FindIndex gives -1 for no match, raised to 0 by Math.Max; a
            // saved text equal to the second option apart from case gives 1.
            _dayTimeDropdown.SetValueWithoutNotify(initDropdown);
            SelectDaytime(initDropdown);
        }

        /// <summary>
        /// Reads the option text at the index, so the index must lie within the options; with no
        /// day phases the lookup throws.
        /// </summary>
        private void SelectDaytime(int selected)
        {
            var dayPhaseValue = _dayTimeDropdown.options[selected].text;

            _controller.UpdateActionValues(dayPhaseValue, 0, _containerEventType, _actionID, _elementID);
        }
    }
}
