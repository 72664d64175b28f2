/*
 * Feeds a Rewired custom controller named Dragon8x8 from two sources: driving axes and buttons
 * read from the Babel service, and turret and panoramic camera angles read from the static
 * JsonSignal values. InitializeControllerMappings turns each element id into the controller's own
 * axis or button index and caches it in the inherited _axisIndexes and _buttonIndexes arrays,
 * keyed by the enum value. UpdateInputs then writes the current source values through those cached
 * indexes, so the mapping step has to have run before any update.
 */
using Rewired;
using Dalvovo.Application.Services;
using UnityEngine;

namespace Dalvovo.Application.PS.Managers
{
    public class Dragon8x8ControllerForRewired : CustomControllerForRewired
    {
        public Dragon8x8ControllerForRewired(Player player, IBabelService babelService) : base(player, babelService)

        {
        }

        /// <summary>
        /// Fixed name handed to the base class for this controller.
        /// </summary>
        protected override string GetControllerName()
        {
            return "Dragon8x8";
        }

        /// <summary>
        /// Each lookup uses the enum value both as the Rewired element id and as the slot in the
        /// index array, so the controller's element ids must match these enum values.
        /// </summary>
        protected override void InitializeControllerMappings()
        {
            // Get Axis indexes
            _axisIndexes[(int)ControllerAxisMgsax.accelerador] =
                _rewiredController.GetAxisIndexById((int)ControllerAxisMgsax.accelerador);
            _axisIndexes[(int)ControllerAxisMgsax.freio] =
                _rewiredController.GetAxisIndexById((int)ControllerAxisMgsax.freio);
            _axisIndexes[(int)ControllerAxisMgsax.VOLANTEEXT] =
                _rewiredController.GetAxisIndexById((int)ControllerAxisMgsax.VOLANTEEXT);
            _axisIndexes[(int)ControllerAxisMgsax.rpmCourse] =
                _rewiredController.GetAxisIndexById((int)ControllerAxisMgsax.rpmCourse);
            _axisIndexes[(int)ControllerAxisMgsax.VIBRATIONCYLENCE] =
                _rewiredController.GetAxisIndexById((int)ControllerAxisMgsax.VIBRATIONCYLENCE);

            // Get JSON controlled axes indexes
            _axisIndexes[(int)ControllerAxisMgs.SOCR_M] = _rewiredController.GetAxisIndexById((int)ControllerAxisMgs.SOCR_M);
            // ControllerAxisMgs and ControllerAxisMgsax fill the same _axisIndexes array, so any
            // numeric value shared by both enums would let the later lookup overwrite the earlier
            // slot.
            _axisIndexes[(int)ControllerAxisMgs.SOCP_M] = _rewiredController.GetAxisIndexById((int)ControllerAxisMgs.SOCP_M);
            _axisIndexes[(int)ControllerAxisMgs.SOCR] = _rewiredController.GetAxisIndexById((int)ControllerAxisMgs.SOCR);
            _axisIndexes[(int)ControllerAxisMgs.SOCP] = _rewiredController.GetAxisIndexById((int)ControllerAxisMgs.SOCP);

            // Get Button indexes
            _buttonIndexes[(int)ControllerButtonMgsax.FREIOMAO] =
                _rewiredController.GetButtonIndexById((int)ControllerButtonMgsax.FREIOMAO);
            _buttonIndexes[(int)ControllerButtonMgsax.BOT2M] =
                _rewiredController.GetButtonIndexById((int)ControllerButtonMgsax.BOT2M);

            _buttonIndexes[(int)ControllerButtonMgsax.START] =
                _rewiredController.GetButtonIndexById((int)ControllerButtonMgsax.START);
            _buttonIndexes[(int)ControllerButtonMgsax.STOP] =
                _rewiredController.GetButtonIndexById((int)ControllerButtonMgsax.STOP);
        }

        /// <summary>
        /// Each call copies a fresh snapshot of both sources into the controller; nothing is kept
        /// or smoothed between calls.
        /// </summary>
        protected override void UpdateInputs()
        {
            UpdateBabelInputs();
            UpdateJsonInputs();
        }

        /// <summary>
        /// Throttle, brake and steering go to axes through GetValue, while handbrake, next spawn
        /// and the recording signals go to buttons through GetButtonValue.
        /// </summary>
        private void UpdateBabelInputs()
        {
            // Update axes from Babel Service

            _rewiredController.SetAxisValue(_axisIndexes[(int)ControllerAxisMgsax.accelerador],
                _babelService.GetValue(BabelSignal.Throttle));
            _rewiredController.SetAxisValue(_axisIndexes[(int)ControllerAxisMgsax.freio],
                _babelService.GetValue(BabelSignal.Brake));
            _rewiredController.SetAxisValue(_axisIndexes[(int)ControllerAxisMgsax.VOLANTEEXT],
                _babelService.GetValue(BabelSignal.SteeringWheel));


            // Update buttons from Babel Service
            _rewiredController.SetButtonValue(_buttonIndexes[(int)ControllerButtonMgsax.FREIOMAO],
                _babelService.GetButtonValue(BabelSignal.Handbrake));
            _rewiredController.SetButtonValue(_buttonIndexes[(int)ControllerButtonMgsax.BOT2M],
                _babelService.GetButtonValue(BabelSignal.NextSpawn));

            // START and STOP come from separate StartRecord and StopRecord signals, so each button
            // follows only its own signal's current state.
            _rewiredController.SetButtonValue(_buttonIndexes[(int)ControllerButtonMgsax.START],
                _babelService.GetButtonValue(BabelSignal.StartRecord));
            _rewiredController.SetButtonValue(_buttonIndexes[(int)ControllerButtonMgsax.STOP],
                _babelService.GetButtonValue(BabelSignal.StopRecord));
        }

        /// <summary>
        /// The JsonSignal angles are cast to float for SetAxisValue and passed through unscaled, so
        /// each axis receives the raw azimuth or elevation value.
        /// </summary>
        private void UpdateJsonInputs()
        {
            // Update axes from JSON signals
            // Turret axes
            _rewiredController.SetAxisValue(_axisIndexes[(int)ControllerAxisMgs.SOCR_M],
                (float)JsonSignal.Turret.Azimuth); // Azimuth
            _rewiredController.SetAxisValue(_axisIndexes[(int)ControllerAxisMgs.SOCP_M],
                (float)JsonSignal.Turret.Elevation); // Elevation

            // PanoramicCamera axes
            _rewiredController.SetAxisValue(_axisIndexes[(int)ControllerAxisMgs.SOCR],
                (float)JsonSignal.PanoramicCamera.Azimuth); // Azimuth
            _rewiredController.SetAxisValue(_axisIndexes[(int)ControllerAxisMgs.SOCP],
                (float)JsonSignal.PanoramicCamera.Elevation); // Elevation
        }
    }
}
