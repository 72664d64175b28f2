/*
 * Plays global ambient and sound-effect clips and sets the master mixer volume. Initialize copies
 * the Inspector-set clip tables and source prefabs into static fields, which lets any code call
 * the static Play methods without a reference to the service. Those calls therefore need
 * Initialize to have run first. Each play instantiates a new copy of a prefab source under the
 * given transform, configures it from the clip entry, and starts it.
 */
using Dalvovo.Application.Managers.Product;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Services;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Dalvovo.Utils;
using VContainer;


namespace Dalvovo.Application.PS.Services
{
    public class GlobalAudioService : BaseMonoService, IAudioService
    {
        [SerializeField]
        AudioMixer audioMixer;
        [Header("AMBIENT")]
        [SerializeField]
        SerializableDictionary<AmbientEnum, SoundClip> _ambientClips;
        /// <summary>
        /// Static copies of the serialized fields, filled in Initialize. If several instances
        /// initialize, the last one's values are used.
        /// </summary>
        private static SerializableDictionary<AmbientEnum, SoundClip> ambientClips;
        [Header("SFX")]
        [SerializeField]
        SerializableDictionary<SFXEnum, SoundClip> _sfxClips;
        private static SerializableDictionary<SFXEnum, SoundClip> sfxClips;


        [Header("PREFABS")]
        [SerializeField]
        AudioSource _ambientSource;

        private static AudioSource ambientSource;

        [SerializeField]
        AudioSource _sfxSource;
        private static AudioSource sfxSource;

        [SerializeField]
        AudioSource _sfx2dSource;
        private static AudioSource sfx2dSource;

        private IProductManager _productManager;

        [Inject]
        void Resolve(IProductManager productManager)
        {
            _productManager = productManager;
        }

        public override void Initialize()
        {
            DontDestroyOnLoad(this);

            sfx2dSource = _sfx2dSource;
            sfxSource = _sfxSource;
            ambientSource = _ambientSource;
            sfxClips = _sfxClips;
            ambientClips = _ambientClips;

            // The master volume is applied only when the product info carries sound settings;
            // otherwise the mixer keeps its current level.
            if (_productManager.Info.SoundSettings != null)
            {
                SetVolume(_productManager.Info.SoundSettings.MasterVolume);
            }
            RaiseServiceReady(this);
        }

        public void SetVolume(float volume)
        {
            // Converts linear volume to decibels: 1 gives 0 dB and 0.1 gives -20 dB. A muted 0
            // gives the mixer's floor of -80 dB, as 0.0001 does.
            audioMixer.SetFloat("MasterVolume", Mathf.Log10(Mathf.Max(volume, 0.0001f)) * 20);
        }

        public static void PlayAmbient(AmbientEnum clipEnum, Transform transform, float volume = -1f)
        {
            // An id missing from the table plays nothing and returns silently.
            if (!ambientClips.ContainsKey(clipEnum))
            {
                return;
            }

            // Ambient sources get no loop setting and are never destroyed here, so they keep
            // whatever the prefab holds.
            AudioSource obj = Instantiate(ambientSource, transform);
            obj.transform.position = transform.position;

            ambientClips.TryGetValue(clipEnum, out SoundClip soundClip);

            // A volume of exactly -1 (the default) means the clip entry's own volume is used; any
            // other value, including 0, overrides it.
            obj.volume = volume == -1 ? soundClip.volume : volume;
            obj.clip = soundClip.clip;
            obj.Play();
        }

        public static void PlaySFX(SFXEnum clipEnum, Transform transform, float maxDistance = 500f, float minDistance = 1f, float volume = -1f, bool loop = false)
        {
            if (!sfxClips.ContainsKey(clipEnum))
            {
                return;
            }

            AudioSource obj = Instantiate(sfxSource, transform);
            obj.loop = loop;
            obj.maxDistance = maxDistance;
            obj.minDistance = minDistance;
            obj.transform.position = transform.position;

            sfxClips.TryGetValue(clipEnum, out SoundClip soundClip);
            obj.volume = volume == -1 ? soundClip.volume : volume;
            obj.clip = soundClip.clip;
            obj.Play();

            // A looping source stays until something else destroys it. A one-shot source is
            // destroyed after one clip length, so a 2.5 s clip removes its object 2.5 s later.
            if (loop)
            {
                return;
            }

            float duration = soundClip.clip.length;
            Destroy(obj.gameObject, duration);
        }
        /// <summary>
        /// Works like PlaySFX but uses the 2D prefab and sets no distances. The new source is
        /// written to audioRef so the caller can stop a looping sound; any source audioRef held
        /// before is replaced, not reused or destroyed.
        /// </summary>
        public static void PlaySFX2d(SFXEnum clipEnum, Transform transform, ref AudioSource audioRef, float volume = -1f, bool loop = false)
        {
            if (!sfxClips.ContainsKey(clipEnum))
            {
                return;
            }

            audioRef = Instantiate(sfx2dSource, transform);
            audioRef.loop = loop;
            audioRef.transform.position = transform.position;

            sfxClips.TryGetValue(clipEnum, out SoundClip soundClip);
            audioRef.volume = volume == -1 ? soundClip.volume : volume;
            audioRef.clip = soundClip.clip;
            audioRef.Play();

            if (loop)
            {
                return;
            }

            float duration = soundClip.clip.length;
            Destroy(audioRef.gameObject, duration);
        }

        /// <summary>
        /// Does nothing, so instantiated sources and the static tables remain after shutdown.
        /// </summary>
        public override void Shutdown()
        {
        }
    }

}
