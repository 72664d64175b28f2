/*
 * An empty component with no fields or behaviour of its own.
 */
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    public class CameraBehaviourManager : MonoBehaviour
    {

    }

}
