/*
 * Identifier and multi-line description for an environment event, edited in the inspector.
 */
using System;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [Serializable]
    public class EnvironmentEventEntry
    {
        public string id;
        [TextArea]
        public string description;
    }
}
