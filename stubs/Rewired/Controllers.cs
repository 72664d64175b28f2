// Stand-in for Rewired's controllers (Rewired input library): the mouse (its screen position,
// set by the start's mouse command), the keyboard, and the custom controllers, whose element
// values are set by index and reach, through the controller map of the Input Manager data, the
// actions of the player the controller is assigned to. InputManagerData is the stand-in's form
// of the Input Manager data (Assets/Rewired/InputManager.asset.json): each custom controller's
// name and its axis and button elements in index order, each with its element id and the
// action id it is mapped to.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public abstract class Controller
    {
        public string name { get; protected set; }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() { name = "Mouse"; }

        public Vector2 screenPosition { get; internal set; }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() { name = "Keyboard"; }
    }

    public sealed class CustomController : Controller
    {
        private readonly CustomControllerDefinition _definition;
        private readonly float[] _axes;
        private readonly bool[] _buttons;

        internal CustomController(CustomControllerDefinition definition)
        {
            _definition = definition;
            name = definition.name;
            _axes = new float[definition.axes.Count];
            _buttons = new bool[definition.buttons.Count];
        }

        /// <summary>The index of the axis with that element id, or -1.</summary>
        public int GetAxisIndexById(int elementId) => _definition.axes.FindIndex(e => e.id == elementId);

        public int GetButtonIndexById(int elementId) => _definition.buttons.FindIndex(e => e.id == elementId);

        /// <summary>An index outside the elements (-1 for an unknown id) is ignored.</summary>
        public void SetAxisValue(int index, float value)
        {
            if (index >= 0 && index < _axes.Length) _axes[index] = value;
        }

        public void SetButtonValue(int index, bool value)
        {
            if (index >= 0 && index < _buttons.Length) _buttons[index] = value;
        }

        internal void AddInputs(Dictionary<int, (float value, bool button)> inputs)
        {
            for (int i = 0; i < _axes.Length; i++)
                ReInput.AddInput(inputs, _definition.axes[i].action, _axes[i], Math.Abs(_axes[i]) >= 0.5f);
            for (int i = 0; i < _buttons.Length; i++)
                ReInput.AddInput(inputs, _definition.buttons[i].action, _buttons[i] ? 1f : 0f, _buttons[i]);
        }
    }

    public class InputManagerData : ScriptableObject
    {
        public List<CustomControllerDefinition> customControllers = new List<CustomControllerDefinition>();
    }

    [Serializable]
    public class CustomControllerDefinition
    {
        public string name;
        public List<ElementMap> axes = new List<ElementMap>();
        public List<ElementMap> buttons = new List<ElementMap>();
    }

    [Serializable]
    public class ElementMap
    {
        public int id;
        public int action;
    }
}
