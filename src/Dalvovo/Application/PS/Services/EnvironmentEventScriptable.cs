/*
 * Base asset for events; entry gets a new instance by default, and the fog event guards check it.
 */
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    public class EnvironmentEventScriptable : ScriptableObject
    {
        public EnvironmentEventEntry entry = new EnvironmentEventEntry();
    }
}
