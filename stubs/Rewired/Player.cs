// Stand-in for Rewired's Player (Rewired input library): action state by action id, worked
// out once a frame by ReInput from the player's controllers. Down and Up hold for the one
// frame the button changes; held times count simulated Time. Input events are raised after
// each update: ButtonJustPressed, ButtonJustReleased, AxisActive (each update while not 0).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    /// <summary>
    /// This stub has only Update, while Rewired's UpdateLoopType also has FixedUpdate and OnGUI.
    /// </summary>
    public enum UpdateLoopType { Update }

    /// <summary>
    /// This stub has only three event types, while Rewired's InputActionEventType defines many
    /// more.
    /// </summary>
    public enum InputActionEventType { ButtonJustPressed, ButtonJustReleased, AxisActive }

    /// <summary>Argument of the player's input events.</summary>
    public struct InputActionEventData { }

    public class Player
    {
        private sealed class ActionState
        {
            public float Value;
            public bool Pressed, Down, Up;
            public float PressedAt, Hold, LastHold;
            public float PreviousHold = -1f;
        }

        private readonly Dictionary<int, ActionState> _actions = new Dictionary<int, ActionState>();
        private readonly List<(Action<InputActionEventData> callback, InputActionEventType type, int actionId)> _delegates
            = new List<(Action<InputActionEventData>, InputActionEventType, int)>();

        public string name { get; }
        public ControllerHelper controllers { get; }

        internal Player(string name)
        {
            this.name = name;
            controllers = new ControllerHelper(this);
        }

        private ActionState State(int actionId) => _actions.TryGetValue(actionId, out var s) ? s : new ActionState();

        public bool GetButton(int actionId) => State(actionId).Pressed;
        public bool GetButtonDown(int actionId) => State(actionId).Down;
        public bool GetButtonUp(int actionId) => State(actionId).Up;
        public float GetAxis(int actionId) => State(actionId).Value;
        public double GetButtonTimePressed(int actionId) => State(actionId).Hold;

        /// <summary>Held for at least time.</summary>
        public bool GetButtonTimedPress(int actionId, float time)
            => State(actionId).Pressed && State(actionId).Hold >= time;

        /// <summary>True on the one frame the hold reaches time.</summary>
        public bool GetButtonTimedPressDown(int actionId, float time)
        {
            var s = State(actionId);
            return s.Pressed && s.Hold >= time && s.PreviousHold < time;
        }

        /// <summary>True on the frame of release when the hold lasted from time to maxTime.</summary>
        public bool GetButtonTimedPressUp(int actionId, float time, float maxTime)
        {
            var s = State(actionId);
            return s.Up && s.LastHold >= time && s.LastHold <= maxTime;
        }

        /// <summary>
        /// This stub ignores updateLoop, while Rewired raises the callback in the update loop it
        /// names.
        /// </summary>
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
            => _delegates.Add((callback, eventType, actionId));

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
            => _delegates.Remove((callback, eventType, actionId));

        /// <summary>This update's input of every action; actions absent from it read 0 and released.</summary>
        internal void Apply(Dictionary<int, (float value, bool button)> inputs, float now)
        {
            foreach (var actionId in _actions.Keys.Union(inputs.Keys).ToList())
            {
                if (!_actions.TryGetValue(actionId, out var s)) _actions[actionId] = s = new ActionState();
                inputs.TryGetValue(actionId, out var input);
                s.Value = input.value;
                s.Down = input.button && !s.Pressed;
                s.Up = !input.button && s.Pressed;
                s.PreviousHold = s.Pressed ? s.Hold : -1f;
                if (s.Down) s.PressedAt = now;
                if (s.Up) s.LastHold = now - s.PressedAt;
                s.Pressed = input.button;
                s.Hold = s.Pressed ? now - s.PressedAt : 0f;
            }
        }

        internal void RaiseEvents()
        {
            foreach (var (callback, type, actionId) in _delegates.ToList())
            {
                var s = State(actionId);
                bool raise = type == InputActionEventType.ButtonJustPressed ? s.Down
                    : type == InputActionEventType.ButtonJustReleased ? s.Up
                    : s.Value != 0f;
                // The callback gets an empty InputActionEventData in this stub, while Rewired's
                // event data carries the player and action ids and the action's values.
                if (raise) callback(new InputActionEventData());
            }
        }

        public sealed class ControllerHelper
        {
            private readonly Player _player;
            private readonly List<Controller> _controllers = new List<Controller>();

            internal ControllerHelper(Player player)
            {
                _player = player;
            }

            public MapHelper maps { get; } = new MapHelper();

            internal IEnumerable<CustomController> Custom => _controllers.OfType<CustomController>();

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (removeFromOtherPlayers)
                    foreach (var other in ReInput.players.Players.Where(p => p != _player))
                        other.controllers._controllers.Remove(controller);
                if (!_controllers.Contains(controller)) _controllers.Add(controller);
            }

            public sealed class MapHelper
            {
                internal bool Enabled = true;

                public void SetAllMapsEnabled(bool state) => Enabled = state;
            }
        }
    }
}
