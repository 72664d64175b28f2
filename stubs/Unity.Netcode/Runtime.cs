// Stand-in for the runtime of Unity Netcode for GameObjects (Unity.Netcode): the NetworkManager
// component. The instructor station's network service derives from it and uses only what a
// MonoBehaviour has.
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
    }
}
