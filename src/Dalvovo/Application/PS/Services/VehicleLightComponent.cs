using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// The vehicle's lights: switching one turns its lamps (in the part's light descriptor) on or
    /// off. Every switch is reported with the light type as an int, so the light sync can repeat
    /// it on the other stations.
    /// </summary>
    public class VehicleLightComponent : BaseVehicleComponent, IVehicleLight
    {
        public Action<int, bool> onUpdateLightFromNetwork;

        public void InitializeLights(Dictionary<VehicleLightType, bool> initialStates)
        {
            foreach (var state in initialStates)
            {
                ToggleLight(state.Key, state.Value);
            }
        }

        public void ToggleLight(VehicleLightType type, bool enable)
        {
            VehicleLightDescriptor descriptor = GetVehicleComponent<VehicleLightDescriptor>();
            if (descriptor != null && descriptor.lightEntries.TryGetValue(type, out List<Light> lamps))
                lamps.ForEach(lamp => lamp.enabled = enable);

            onUpdateLightFromNetwork?.Invoke((int)type, enable);
        }
    }
}
