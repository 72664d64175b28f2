/*
 * Routes input through one Rewired player at a time, chosen by execution mode: each mode maps to a
 * config that names the player and the controllers to attach. Initialize creates the event system,
 * turns off every player's maps and then switches to MENU, so the maps this service turns on
 * belong only to the current mode's player. SetExecutionMode disables the old player, attaches
 * controllers, enables the new player and retargets the event system. Polling methods read the
 * active player directly, while subscriptions pass through the event system.
 */
using System;
using System.Collections.Generic;
using Rewired;
using Dalvovo.Application.Managers.Product;
using Dalvovo.Application.PI.Core;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.Services
{
    public class RewiredInputService : BaseMonoService, IInputService
    {
        /// <summary>
        /// Only TM attaches the mouse, only SIMULATION attaches the custom controller, and no entry
        /// sets the keyboard flag. The SIMULATION name starts empty until Resolve replaces it.
        /// </summary>
        private readonly Dictionary<PIMode, PlayerInputConfig> _modeToPlayerConfig = new()
        {
            { PIMode.MENU, new PlayerInputConfig("Menu") },
            { PIMode.INSTRUCTOR, new PlayerInputConfig("Instructor") },
            { PIMode.TM, new PlayerInputConfig("TrainingManager", assignMouse: true) },
            { PIMode.REPLAY, new PlayerInputConfig("Replay") },
            { PIMode.SIMULATION, new PlayerInputConfig("", assignCustomController: true) }
        };
        private BabelControllerForRewiredFactory _babelControllerForRewiredFactory;
        private Player _player;
        private InputEventSystem _inputEventSystem;
        private PIMode _currentMode;

        [Inject]
        public void Resolve(
            IProductManager productManager,
            BabelControllerForRewiredFactory rewiredControllerFactory)
        {
            _babelControllerForRewiredFactory = rewiredControllerFactory;
            // The product info decides which Rewired player simulation input uses, and the custom
            // controller flag from the default entry is kept.
            _modeToPlayerConfig[PIMode.SIMULATION] = new PlayerInputConfig(productManager.Info.InputPlayerName, assignCustomController: true);
        }
        public override void Initialize()
        {
            _inputEventSystem = new InputEventSystem();
            // Starting with all maps off means the only maps this service leaves enabled are the
            // ones SetPlayer turns on.
            DisabledAllPlayers();
            SetExecutionMode(PIMode.MENU);
            RaiseServiceReady(this);
        }

        private void DisabledAllPlayers()
        {
            foreach (var player in ReInput.players.Players)
            {

                player.controllers.maps.SetAllMapsEnabled(false);
            }
        }

        public override void Shutdown()
        {
            // Only references are dropped: the last player's maps stay enabled and its controllers
            // stay attached. Later polling throws, and subscription calls do nothing.
            _player = null;
            _inputEventSystem = null;
        }

        public void SetExecutionMode(PIMode mode)
        {
            // Asking for the current mode again does nothing, so controllers are not attached a
            // second time.
            if (_currentMode == mode)
                return;
            _currentMode = mode;
            if (!_modeToPlayerConfig.TryGetValue(mode, out var playerConfig))
            {
                Debug.LogError($"No player mapped for mode {mode}");
                return;
            }

            SetPlayer(playerConfig);
        }

        private void SetPlayer(PlayerInputConfig config)
        {
            // The previous player is disabled before the new one is looked up. The event system is
            // retargeted only after the new player has its controllers and enabled maps.
            if (_player != null)
            {
                _player.controllers.maps.SetAllMapsEnabled(false);
                Debug.Log($"[{this}] {_player.name} player disabled");
            }

            _player = ReInput.players.GetPlayer(config.PlayerName);
            AssignControllers(config);
            _player.controllers.maps.SetAllMapsEnabled(true);
            _inputEventSystem.SetPlayer(_player);
            Debug.Log($"[{this}] {_player.name} player enabled");
        }

        /// <summary>
        /// Mouse and keyboard are added with removeFromOtherPlayers set to false, so they stay
        /// assigned to other players too. The factory creates the custom controller again each time
        /// a SIMULATION player becomes active.
        /// </summary>
        private void AssignControllers(PlayerInputConfig config)
        {
            if (config.AssignMouse)
                _player.controllers.AddController(ReInput.controllers.Mouse, false);

            if (config.AssignKeyboard)
                _player.controllers.AddController(ReInput.controllers.Keyboard, false);

            if (config.AssignCustomController)
                _babelControllerForRewiredFactory.Create(_player);
        }

        #region IInputService Players

        /// <summary>
        /// These wrappers poll the active player with no null check, so they need a player already
        /// set by SetExecutionMode.
        /// </summary>
        public bool GetButton(int actionId)
        {
            return _player.GetButton(actionId);
        }

        public bool GetButtonUp(int actionId)
        {
            return _player.GetButtonUp(actionId);
        }

        public bool GetButtonDown(int actionId)
        {
            return _player.GetButtonDown(actionId);
        }

        public double GetButtonTimePressed(int actionId)
        {
            return _player.GetButtonTimePressed(actionId);
        }

        public bool GetButtonTimedPressUp(int id, float t, float maxT)
        {
            return _player.GetButtonTimedPressUp(id, t, maxT);
        }

        public bool GetButtonTimedPressDown(int id, float t)
        {
            return _player.GetButtonTimedPressDown(id, t);
        }

        public bool GetButtonTimedPress(int id, float t)
        {
            return _player.GetButtonTimedPress(id, t);
        }

        public float GetAxis(int actionId)
        {
            return _player.GetAxis(actionId);
        }

        #endregion

        #region Event Logic

        public void SubscribeAxis(Action<InputEventData> callback, int id)
        {
            // The null-conditional drops subscribe and unsubscribe calls without error while no
            // event system exists, that is, before Initialize or after Shutdown.
            _inputEventSystem?.SubscribeAxis(callback, id);
        }

        public void SubscribeButtonPressed(Action<InputEventData> callback, int id)
        {
            _inputEventSystem?.SubscribeButtonPressed(callback, id);
        }

        public void SubscribeButtonReleased(Action<InputEventData> callback, int id)
        {
            _inputEventSystem?.SubscribeButtonReleased(callback, id);
        }

        public void UnsubscribeAxis(Action<InputEventData> callback, int id)
        {
            _inputEventSystem?.UnsubscribeAxis(callback, id);
        }

        public void UnsubscribeButtonPressed(Action<InputEventData> callback, int id)
        {
            _inputEventSystem?.UnsubscribeButtonPressed(callback, id);
        }

        public void UnsubscribeButtonReleased(Action<InputEventData> callback, int id)
        {
            _inputEventSystem?.UnsubscribeButtonReleased(callback, id);
        }


        #endregion

        /// <summary>
        /// Settings for one mode that cannot change after construction. Optional flags default to
        /// false, so a config only names the controllers it adds.
        /// </summary>
        private class PlayerInputConfig
        {

            public string PlayerName { get; }
            public bool AssignMouse { get; }
            public bool AssignKeyboard { get; }
            public bool AssignCustomController { get; }

            public PlayerInputConfig(
                string playerName,
                bool assignMouse = false,
                bool assignKeyboard = false,
                bool assignCustomController = false)
            {
                PlayerName = playerName;
                AssignMouse = assignMouse;
                AssignKeyboard = assignKeyboard;
                AssignCustomController = assignCustomController;
            }
        }
    }
}
