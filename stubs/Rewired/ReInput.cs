// Stand-in for Rewired's ReInput (Rewired input library): the players (created on demand by
// name), the mouse, the keyboard and the custom controllers of the Input Manager data, and the
// input update. Once a frame, first in the player loop's update list, it raises
// InputSourceUpdateEvent (custom controllers take their values there), then works out every
// player's actions from the controllers assigned to it and the start's typed input
// (SimulatedInput), and raises the players' input events. A player whose maps are disabled gets
// no input. EngineLoop.Boot clears the update list, which starts Rewired afresh.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        internal sealed class Runtime
        {
            public readonly List<Player> Players = new List<Player>();
            public readonly List<CustomController> CustomControllers = new List<CustomController>();
            public readonly Mouse Mouse = new Mouse();
            public readonly Keyboard Keyboard = new Keyboard();
            public readonly Dictionary<int, float> TypedAxes = new Dictionary<int, float>();
            public readonly Dictionary<int, int> TypedPresses = new Dictionary<int, int>();
            public Action SourceUpdate;
        }

        private static Runtime _runtime;
        private static readonly Action _update = Update;

        internal static Runtime State
        {
            get
            {
                if (_runtime == null || !EngineLoop.Update.Contains(_update))
                {
                    _runtime = new Runtime();
                    var data = AssetFiles.Load("Rewired/InputManager") as InputManagerData;
                    foreach (var definition in data?.customControllers ?? new List<CustomControllerDefinition>())
                        _runtime.CustomControllers.Add(new CustomController(definition));
                    EngineLoop.Update.Insert(0, _update);
                }
                return _runtime;
            }
        }

        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        /// <summary>Raised each input update before the actions are worked out.</summary>
        public static event Action InputSourceUpdateEvent
        {
            add => State.SourceUpdate += value;
            remove => State.SourceUpdate -= value;
        }

        private static void Update()
        {
            var state = State;
            state.SourceUpdate?.Invoke();
            var pressed = state.TypedPresses.Keys.ToList();
            foreach (var player in state.Players.ToList())
            {
                var inputs = new Dictionary<int, (float value, bool button)>();
                if (player.controllers.maps.Enabled)
                {
                    foreach (var controller in player.controllers.Custom) controller.AddInputs(inputs);
                    foreach (var axis in state.TypedAxes) AddInput(inputs, axis.Key, axis.Value, Math.Abs(axis.Value) >= 0.5f);
                    foreach (var action in pressed) AddInput(inputs, action, 1f, true);
                }
                player.Apply(inputs, Time.time);
            }
            foreach (var action in pressed)
                if (--state.TypedPresses[action] <= 0) state.TypedPresses.Remove(action);
            foreach (var player in state.Players.ToList()) player.RaiseEvents();
        }

        /// <summary>Several sources of one action: the largest value wins, any pressed button presses it.</summary>
        internal static void AddInput(Dictionary<int, (float value, bool button)> inputs, int action, float value, bool button)
        {
            if (inputs.TryGetValue(action, out var old))
                inputs[action] = (Math.Abs(old.value) >= Math.Abs(value) ? old.value : value, old.button || button);
            else inputs[action] = (value, button);
        }

        public sealed class PlayerHelper
        {
            public IList<Player> Players => State.Players;

            /// <summary>The player of that name, created the first time it is asked for.</summary>
            public Player GetPlayer(string name)
            {
                if (string.IsNullOrEmpty(name)) return null;
                var all = State.Players;
                var player = all.FirstOrDefault(p => p.name == name);
                if (player == null) all.Add(player = new Player(name));
                return player;
            }
        }

        public sealed class ControllerHelper
        {
            public Mouse Mouse => State.Mouse;
            public Keyboard Keyboard => State.Keyboard;
            public IList<CustomController> CustomControllers => State.CustomControllers;
        }
    }

    /// <summary>
    /// Stand-in only: the start's typed input, as if a device mapped to that action were used.
    /// It reaches every player whose maps are enabled (the current one).
    /// </summary>
    public static class SimulatedInput
    {
        /// <summary>Holds the action's button for the frames that cover seconds (one at least).</summary>
        public static void Press(int actionId, float seconds)
            => ReInput.State.TypedPresses[actionId] = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));

        /// <summary>Holds the action's axis at value until it is set again.</summary>
        public static void SetAxis(int actionId, float value) => ReInput.State.TypedAxes[actionId] = value;

        public static void MoveMouse(float x, float y) => ReInput.State.Mouse.screenPosition = new Vector2(x, y);
    }
}
