/*
 * Asset wrapping one day-phase entry; the database maps each day phase to one of these, and
 * SetDayPhase reads its daytime.
 */
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [CreateAssetMenu(fileName = "DayPhase", menuName = "Environment/DataBase/DayPhases", order = 1)]
    public class EnvironmentDayPhasesScriptable : ScriptableObject
    {
        [Header("Time Controls")]
        public EnvironmentDayPhaseEntry daytime;
    }
}
