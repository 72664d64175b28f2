/*
 * Asset type for the aquaplaning event, adding only its menu entry to the base.
 */
using UnityEngine;
using Dalvovo.Application.PS.Services;

[CreateAssetMenu(fileName = "Aquaplaning Event", menuName = "Environment/DataBase/Events/Aquaplaning", order = 1)]
public class EnvironmentAquaplaningEventScriptable : EnvironmentEventScriptable
{

}
