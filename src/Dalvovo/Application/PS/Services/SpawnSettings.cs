using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Where IInstantiateService puts a new object: under Parent, keeping the prefab's own offset,
    /// or taking on the parent's pose with ResetTransformToParent.
    /// </summary>
    public class SpawnSettings
    {
        public GameObject Parent { get; set; }
        public bool ResetTransformToParent { get; set; }
    }
}
