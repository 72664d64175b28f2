using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Maneja la reproducción de efectos de sonido 3D (SFX) de vehículos en la escena.
    /// </summary>
    public class VehicleAudioManager
    {
        private AudioSource _vehicleSFXSourcePrefab;

        /// <summary>
        /// Inicializa el gestor de audio SFX.
        /// </summary>
        /// <param name="vehicleSFXSource">Prefab del AudioSource a instanciar.</param>
        public void Initialize(AudioSource vehicleSFXSource)
        {
            _vehicleSFXSourcePrefab = vehicleSFXSource;
        }


        /// <summary>
        /// Finaliza el gestor de audio SFX.
        /// </summary>
        public void Finalize()
        {
            Debug.Log("VehicleAudioManager finalizado.");
        }


        /// <summary>
        /// Reuses the caller's source when one is given; a new one is created only when it is null.
        /// </summary>
        public void PlayVehicleSFX(SoundClip soundClip, Transform vehicleTransform, ref AudioSource audioSource, float volume = -1f, bool loop = false, float maxDistance = 50f, float minDistance = 5f)
        {
            bool created = audioSource == null;
            if (created)
            {
                audioSource = GameObject.Instantiate(_vehicleSFXSourcePrefab, vehicleTransform);
            }

            ConfigureAudioSource(audioSource, soundClip, volume, loop, maxDistance, minDistance);

            // A non-looping sound destroys the source created for it after one clip length; a
            // source the caller gave stays the caller's.
            if (!loop && created) GameObject.Destroy(audioSource.gameObject, soundClip.clip.length);
        }

        /// <summary>
        /// Configura un AudioSource con las propiedades del clip y los parámetros proporcionados.
        /// </summary>
        /// <param name="audioSource">El AudioSource a configurar.</param>
        /// <param name="clip">El SoundClip a reproducir.</param>
        /// <param name="volume">El volumen a aplicar (se usa el volumen por defecto si es -1).</param>
        /// <param name="loop">Indica si el audio debe reproducirse en bucle.</param>
        private void ConfigureAudioSource(AudioSource audioSource, SoundClip clip, float volume, bool loop, float maxDistance, float minDistance)
        {
            audioSource.clip = clip.clip;

            audioSource.volume = volume == -1f ? clip.volume : volume;

            audioSource.loop = loop;
            audioSource.maxDistance = maxDistance;
            audioSource.minDistance = minDistance;

            audioSource.Play();
        }
    }
}
