/*
 * Feeds Babel service signals into a Rewired custom controller called "Babel". The base class
 * receives the player and the service, and this class fills in three overrides: the controller
 * name, a table of element indexes, and a routine that copies each signal into its element.
 * UpdateBabelInputs reads index slots that only InitializeControllerMappings fills, so the
 * mappings must exist before any update. Both tables are keyed by the Rewired element id and hold
 * the index Rewired reports for that id.
 */
using Rewired;
using UnityEngine;
using System.Linq;

namespace Dalvovo.Application.Services
{
    /// <summary>
    /// Rewired controller configuration for the Babel controller
    /// </summary>
    public class BabelControllerForRewired : CustomControllerForRewired
    {
        /// <summary>
        /// None of the fields used below are declared here, so _rewiredController, _babelService
        /// and both index tables come from the base class.
        /// </summary>
        public BabelControllerForRewired(Player player, IBabelService babelService) : base(player, babelService)
        {
        }

        protected override string GetControllerName()
        {
            // The base class uses this string as the controller's name.
            return "Babel";
        }

        protected override void InitializeControllerMappings()
        {
            // Axes map
            _axisIndexes[4] = _rewiredController.GetAxisIndexById(4);   // Throttle
            // Each slot stores the index Rewired returns for the given element id, because the
            // setters in UpdateBabelInputs take an index, not an id.
            _axisIndexes[12] = _rewiredController.GetAxisIndexById(12); // Brake
            _axisIndexes[13] = _rewiredController.GetAxisIndexById(13); // Steering Wheel
            _axisIndexes[20] = _rewiredController.GetAxisIndexById(20); // Gear

            // Buttons map
            _buttonIndexes[18] = _rewiredController.GetButtonIndexById(18); // Key
            // Buttons follow the same id-to-index pattern, and every key stored here must match a
            // key read in UpdateBabelInputs.
            _buttonIndexes[5] = _rewiredController.GetButtonIndexById(5);   // Handbrake
            _buttonIndexes[21] = _rewiredController.GetButtonIndexById(21); // Position Lights
            _buttonIndexes[22] = _rewiredController.GetButtonIndexById(22); // Dip Lights
            _buttonIndexes[23] = _rewiredController.GetButtonIndexById(23); // Beam Lights
            _buttonIndexes[24] = _rewiredController.GetButtonIndexById(24); // Left Blinker
            _buttonIndexes[25] = _rewiredController.GetButtonIndexById(25); // Right Blinker
            _buttonIndexes[26] = _rewiredController.GetButtonIndexById(26); // Warning Lights
            _buttonIndexes[27] = _rewiredController.GetButtonIndexById(27); // Front Fog Lights
            _buttonIndexes[28] = _rewiredController.GetButtonIndexById(28); // Back Fog Lights
            _buttonIndexes[6] = _rewiredController.GetButtonIndexById(6);   // Next Spawn
            _buttonIndexes[16] = _rewiredController.GetButtonIndexById(16); // Start Record
            _buttonIndexes[17] = _rewiredController.GetButtonIndexById(17); // Stop Record
        }

        protected override void UpdateInputs()
        {
            // All input copying is delegated to UpdateBabelInputs.
            UpdateBabelInputs();
        }

        /// <summary>
        /// Update Rewired inputs from Babel service
        /// </summary>
        private void UpdateBabelInputs()
        {
            // Axes
            _rewiredController.SetAxisValue(_axisIndexes[4], _babelService.GetValue(BabelSignal.Throttle));
            // Axis values go to Rewired exactly as GetValue returns them, with no clamping or
            // scaling in this class.
            _rewiredController.SetAxisValue(_axisIndexes[12], _babelService.GetValue(BabelSignal.Brake));
            _rewiredController.SetAxisValue(_axisIndexes[13], _babelService.GetValue(BabelSignal.SteeringWheel));
            _rewiredController.SetAxisValue(_axisIndexes[20], _babelService.GetValue(BabelSignal.Gear));

            // Buttons
            _rewiredController.SetButtonValue(_buttonIndexes[18], _babelService.GetButtonValue(BabelSignal.Key));
            // Buttons read GetButtonValue rather than GetValue, and each signal goes to the
            // element stored under the matching id; for example, Handbrake is written to the index
            // kept under key 5.
            _rewiredController.SetButtonValue(_buttonIndexes[5], _babelService.GetButtonValue(BabelSignal.Handbrake));
            _rewiredController.SetButtonValue(_buttonIndexes[21], _babelService.GetButtonValue(BabelSignal.PositionLights));
            _rewiredController.SetButtonValue(_buttonIndexes[22], _babelService.GetButtonValue(BabelSignal.DipLights));
            _rewiredController.SetButtonValue(_buttonIndexes[23], _babelService.GetButtonValue(BabelSignal.BeamLights));
            _rewiredController.SetButtonValue(_buttonIndexes[24], _babelService.GetButtonValue(BabelSignal.LeftBlinkerLights));
            _rewiredController.SetButtonValue(_buttonIndexes[25], _babelService.GetButtonValue(BabelSignal.RightBlinkerLights));
            _rewiredController.SetButtonValue(_buttonIndexes[26], _babelService.GetButtonValue(BabelSignal.WarningLights));
            _rewiredController.SetButtonValue(_buttonIndexes[27], _babelService.GetButtonValue(BabelSignal.FrontFogLights));
            _rewiredController.SetButtonValue(_buttonIndexes[28], _babelService.GetButtonValue(BabelSignal.BackFogLights));
            _rewiredController.SetButtonValue(_buttonIndexes[6], _babelService.GetButtonValue(BabelSignal.NextSpawn));
            _rewiredController.SetButtonValue(_buttonIndexes[16], _babelService.GetButtonValue(BabelSignal.StartRecord));
            // Each call rewrites all four axes and thirteen buttons, so the controller state
            // always holds the latest Babel values.
            _rewiredController.SetButtonValue(_buttonIndexes[17], _babelService.GetButtonValue(BabelSignal.StopRecord));
        }
    }
}
