/*
 * An empty MonoBehaviour; RecordService exposes a public field of this type.
 */
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Services
{
    public class ServicesReplay : MonoBehaviour
    {
        
    }
}
