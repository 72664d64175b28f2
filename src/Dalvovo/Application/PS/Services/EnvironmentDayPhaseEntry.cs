/*
 * Clock time for one day phase; the Range limits apply in the inspector, and SetDayPhase reads
 * hour and minute.
 */
using System;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [Serializable]
    public class EnvironmentDayPhaseEntry
    {
        [Range(0, 23)] public int hour;
        [Range(0, 59)] public int minute;
        public bool artificialLights;
    }
}
