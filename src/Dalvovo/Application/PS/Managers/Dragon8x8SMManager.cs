using UnityEngine;

namespace Dalvovo.Application.PS.Managers
{
    /// <summary>
    /// The Dragon 8x8 SM server link, as far as Dragon8x8SMInstaller's serialized field needs it.
    /// </summary>
    public class Dragon8x8SMManager : MonoBehaviour
    {
    }
}
