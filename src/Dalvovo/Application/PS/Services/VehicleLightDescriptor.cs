using System.Collections.Generic;
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// The lamps of a vehicle, grouped by the light they belong to; switching a light enables or
    /// disables its lamps.
    /// </summary>
    public class VehicleLightDescriptor : MonoBehaviour
    {
        public SerializableDictionary<VehicleLightType, List<Light>> lightEntries = new();
    }
}
