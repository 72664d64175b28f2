using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    public class Dragon8x8AudioComponent : AudioVehicleComponent
    {
        private float _oscillatorSpeed = 0.5f; // Frecuencia de oscilación de la modulación
        private float _baseVolume = 0.7f;      // Volumen base del sonido del motor
        private float _volumeFluctuation = 0.05f; // Rango máximo de la modulación del volumen
        private float _oscillatorTimer = 0f;   // Temporizador para oscilación continua

        public override void OnFixedUpdate()
        {
            // The engine starts on any nonzero speed, negative ones included. When speed is zero
            // the source is neither stopped nor updated and keeps its last volume.
            if (_databusService.Read<float>(DatabusChannel.Vehicle, DataBusKey.CurrentVehicleSpeed) != 0)
            {
                // The source is created only once. PlayVehicleSFX fills _engineSource through ref.
                if (_engineSource == null)
                {
                    PlayEngineSound();
                }
                UpdateEngineVolume();
            }
        }

        /// <summary>
        /// If no clip is mapped, _engineSource stays null and UpdateEngineVolume will dereference
        /// it.
        /// </summary>
        protected override void PlayEngineSound()
        {
            if (vehicleSFX.TryGetValue(VehicleSFXEnum.SFX_8x8Dragon_Engine, out var clip))
            {
                _sceneAudioService.PlayVehicleSFX(clip, _configurableVehicle.PlayerTransform, ref _engineSource, -1f, true);
            }
        }

        protected override void UpdateEngineVolume()
        {
            // Oscilación base que cambia continuamente
            _oscillatorTimer += Time.deltaTime * _oscillatorSpeed;

            // Generar una variación basada en una función seno
            float oscillation = Mathf.Sin(_oscillatorTimer * Mathf.PI * 2f);

            // Calcular el volumen ajustado basado en la oscilación
            float adjustedVolume = _baseVolume + (_volumeFluctuation * oscillation);

            // Asegurar que el volumen permanezca en un rango válido
            _engineSource.volume = Mathf.Clamp01(adjustedVolume);
        }
    }
}
