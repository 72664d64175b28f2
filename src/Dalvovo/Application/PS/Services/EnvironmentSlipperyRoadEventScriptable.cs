/*
 * Marker asset with no fields of its own; MicroverseManager recognises it by type and toggles the
 * road overrides' secondary mask.
 */
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [CreateAssetMenu(fileName = "SlipperyRoad Event", menuName = "Environment/DataBase/Events/SlipperyRoad", order = 3)]
    public class EnvironmentSlipperyRoadEventScriptable : EnvironmentEventScriptable
    {
    }
}
