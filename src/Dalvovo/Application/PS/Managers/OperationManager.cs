using UnityEngine;

namespace Dalvovo.Application.PS.Managers
{
    /// <summary>
    /// The operation manager, as far as Dragon8x8SMInstaller's serialized field needs it.
    /// </summary>
    public class OperationManager : MonoBehaviour
    {
    }
}
