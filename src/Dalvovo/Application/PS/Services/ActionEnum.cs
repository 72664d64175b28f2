/*
 * Each value must be a compile-time integral constant, so RewiredActions.Camera's members are
 * constants; casting between ActionEnum and int converts between these names and Rewired action
 * ids with no lookup table. Two camera constants with the same value would make their members
 * aliases of each other.
 */
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// The camera's input actions under the names CameraInput uses; each is the Rewired action id
    /// of RewiredActions.Camera.
    /// </summary>
    public enum ActionEnum
    {
        CHANGECAMERAPIVOTTODRIVING = RewiredActions.Camera.Driving,
        CHANGECAMERAPIVOTOUT1 = RewiredActions.Camera.External1,
        CHANGECAMERAPIVOTOUT2 = RewiredActions.Camera.External2,
        CHANGECAMERAPIVOTOUT3 = RewiredActions.Camera.External3,
        CHANGECAMERAPIVOTOUT4 = RewiredActions.Camera.External4,
        CHANGECAMERAPIVOTOUT5 = RewiredActions.Camera.External5,
        CHANGECAMERAPIVOTOUT6 = RewiredActions.Camera.External6,
        CHANGECAMERAPIVOTOUT7 = RewiredActions.Camera.External7,
        CHANGECAMERAPIVOTOUT8 = RewiredActions.Camera.External8,
        CAMERAGAINUP = RewiredActions.Camera.GainUp,
        CAMERAGAINDOWN = RewiredActions.Camera.GainDown,
        /// <summary>
        /// The offset actions take the Brightness action ids, so offset up and down are the
        /// BrightnessUp and BrightnessDown inputs.
        /// </summary>
        CAMERAOFFSETUP = RewiredActions.Camera.BrightnessUp,
        CAMERAOFFSETDOWN = RewiredActions.Camera.BrightnessDown,
        CAMERAZOOMUP = RewiredActions.Camera.ZoomUp,
        CAMERAZOOMDOWN = RewiredActions.Camera.ZoomDown,
        CAMERACHANGEPOLARITY = RewiredActions.Camera.Polarity,
    }
}
