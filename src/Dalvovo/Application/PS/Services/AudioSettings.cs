/*
 * Defines an asset holding the ambient audio clips of a scenery. Each entry pairs a clip id with
 * the clip, its volume (default 1) and whether it loops (default true).
 */
using Dalvovo.Application.Services;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    [CreateAssetMenu(fileName = "AmbientAudioSettings", menuName = "ScriptableObjects/AmbientAudio Setting", order = 1)]
    [System.Serializable]
    public class AudioSettings : ScenerySettings
    {
        [SerializeField]
        AudioClipConfig[] _clips;

        public AudioClipConfig[] Clips => _clips;
    }

    [System.Serializable]
    public class AudioClipConfig
    {
        public AmbientEnum ClipId;
        public AudioClip Clip;
        public float Volume = 1f;
        public bool Loop = true;
    }
}
