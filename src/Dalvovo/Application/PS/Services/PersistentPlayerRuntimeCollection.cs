using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// The persistent players of the session, added as they spawn and removed as they leave.
    /// </summary>
    [CreateAssetMenu(fileName = "PersistentPlayerRuntimeCollection", menuName = "Scriptable Objects/PersistentPlayerRuntimeCollection")]
    public class PersistentPlayerRuntimeCollection : RuntimeCollection<PersistentPlayer>
    {
    }
}
