using System.Collections.Generic;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// One light of a vehicle: the float property of the lights shader that draws it and whether
    /// it is on. The state changes in place as the light is switched.
    /// </summary>
    public class VehicleLightState
    {
        /// <summary>
        /// Every light the lights shader draws, all off; a new set on each read, so each vehicle
        /// keeps its own states.
        /// </summary>
        public static Dictionary<VehicleLightType, VehicleLightState> defaultLightState => new()
        {
            { VehicleLightType.Position, new VehicleLightState("_Position", false) },
            { VehicleLightType.Beams, new VehicleLightState("_Beams", false) },
            { VehicleLightType.Brake, new VehicleLightState("_Brakes", false) },
            { VehicleLightType.Backward, new VehicleLightState("_Back", false) },
            { VehicleLightType.BlinkLeft, new VehicleLightState("_LBlinker", false) },
            { VehicleLightType.BlinkRight, new VehicleLightState("_RBlinker", false) },
            { VehicleLightType.Warning, new VehicleLightState("_Warning", false) },
        };

        public VehicleLightState(string shaderKey, bool state)
        {
            ShaderKey = shaderKey;
            State = state;
        }

        public string ShaderKey { get; }
        public bool State { get; set; }
    }
}
