/*
 * Plays the chosen sound effect at this object's position whenever a collider tagged Player enters
 * its trigger, or only the first time when triggerOnce is set.
 */
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    public class TriggerAudioPlay : MonoBehaviour
    {
        [SerializeField]
        private SFXEnum clip;
        [SerializeField]
        [Range(0, 1)]
        private float volume;
        [SerializeField]
        private bool loop = true;
        [SerializeField]
        private float maxDistance;
        [SerializeField]
        private float minDistance;
        [SerializeField]
        private bool triggerOnce;
        private bool alreadyTriggered;
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player")
            {
                if (!alreadyTriggered)
                {
                    GlobalAudioService.PlaySFX(clip, transform, maxDistance, minDistance, volume, loop);
                }
                // The flag is set after the play call, so the first entry still plays; with
                // triggerOnce false it stays false and every entry plays again.
                if (triggerOnce)
                {
                    alreadyTriggered = true;
                }
            }
        }
    }
}
