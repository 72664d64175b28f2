/*
 * Plays a scenery's ambient clips and forwards vehicle sound effects to a VehicleAudioManager.
 * Initialize reads the scenery's audio settings and starts its clips, then creates the vehicle
 * manager with the prefab source. Shutdown removes the sources and finalizes the manager.
 * PlayVehicleSFX works only after Initialize, because the manager is created there.
 */
using Newtonsoft.Json;
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer;


namespace Dalvovo.Application.PS.Services
{
    public class SceneAudioService : BaseMonoService, ISceneAudioService
    {
        private ISceneryDatabaseService _sceneryService;
        private VehicleAudioManager _vehicleAudioManager;

        [SerializeField]
        AudioSource _vehicleSFXSource;

        [Inject]
        public void Resolve(ISceneryDatabaseService sceneryService)
        {
            _sceneryService = sceneryService;
        }

        public override void Initialize()
        {
            // Every configured clip gets its own AudioSource on this GameObject, so all of them
            // play at once. A scenery with no audio setting plays no ambience.
            AudioSettings data = _sceneryService.Read<AudioSettings>();

            if (data != null)
            {
                foreach (AudioClipConfig clipConfig in data.Clips)
                {
                    PlayAmbient(clipConfig);
                }
            }

            _vehicleAudioManager = new VehicleAudioManager();
            _vehicleAudioManager.Initialize(_vehicleSFXSource);

            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
            StopAllAmbientAudio();
            if (_vehicleAudioManager != null)
            {
                _vehicleAudioManager.Finalize();
            }
        }

        private void PlayAmbient(AudioClipConfig clipConfig)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = clipConfig.Clip;
            source.volume = clipConfig.Volume;
            source.loop = clipConfig.Loop;
            source.Play();
        }

        private void StopAllAmbientAudio()
        {
            // Removes every AudioSource on this GameObject, not only the ones PlayAmbient added.
            foreach (AudioSource source in GetComponents<AudioSource>())
            {
                Destroy(source);
            }
        }

        /// <summary>
        /// audioSource is passed by reference: a null one is replaced by a new source under
        /// vehicleTransform, and an existing one is reconfigured and restarted. No distances are
        /// passed, so the manager's defaults of 50 and 5 apply.
        /// </summary>
        public void PlayVehicleSFX(SoundClip soundClip, Transform vehicleTransform, ref AudioSource audioSource, float volume = -1f, bool loop = false)
        {
            _vehicleAudioManager.PlayVehicleSFX(soundClip, vehicleTransform, ref audioSource, volume, loop);
        }

    }
}
