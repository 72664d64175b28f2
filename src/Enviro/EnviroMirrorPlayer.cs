/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace Enviro
{
    public class EnviroMirrorPlayer : MonoBehaviour
    {
    }
}
