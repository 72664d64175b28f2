/*
 * Starts one looping 3D effect at this object's position on Awake, using the clip, volume and
 * distances set in the Inspector. GlobalAudioService must be initialized first, because this call
 * reads that service's static clip table and source prefab.
 */
using Dalvovo.Application.Services;
using UnityEngine;
using UnityEngine.Audio;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    public class AwakeAudioPlay : MonoBehaviour
    {
        [SerializeField]
        SFXEnum clip;

        [SerializeField]
        [Range(0, 1)]
        float volume;

        [SerializeField]
        float maxDistance;

        [SerializeField]
        float minDistance;


        void Awake()
        {
            GlobalAudioService.PlaySFX(clip, transform, maxDistance, minDistance, volume, true);
        }
    }
}
