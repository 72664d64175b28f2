/*
 * Base class for vehicle components that play sound. It holds an Inspector-set table of sound
 * clips per effect and receives the scene audio and databus services through VContainer method
 * injection. It also keeps the configurable vehicle it is attached to, and subclasses must supply
 * engine playback and volume updates.
 */
using Newtonsoft.Json;
using Dalvovo.Application.Services;
using Dalvovo.Utils;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    public abstract class AudioVehicleComponent : BaseVehicleComponent
    {

        [SerializeField]
        protected SerializableDictionary<VehicleSFXEnum, SoundClip> vehicleSFX;




        protected ISceneAudioService _sceneAudioService;
        protected IDatabusService _databusService;
        protected IConfigurableVehicle _configurableVehicle;



        /// <summary>
        /// Left for subclasses to create or assign; nothing in this class sets it.
        /// </summary>
        protected AudioSource _engineSource;


        protected abstract void PlayEngineSound();

        protected abstract void UpdateEngineVolume();


        [Inject]
        private void Resolve(ISceneAudioService sceneAudioService, IDatabusService databusService)
        {
            _sceneAudioService = sceneAudioService;
            _databusService = databusService;
        }
        public override void InjectDependencies(IConfigurableVehicle configurableVehicle)
        {
            base.InjectDependencies(configurableVehicle);
            _configurableVehicle = configurableVehicle;
        }
    }




}
