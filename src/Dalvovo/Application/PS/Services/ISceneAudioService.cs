/*
 * Plays a vehicle sound at a transform. audioSource is passed by ref, so the method can assign the
 * caller's variable; volume defaults to -1.
 */
using Dalvovo.Application.Services;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
  public interface ISceneAudioService : ISimulationService
  {
    void PlayVehicleSFX(SoundClip soundClip, Transform vehicleTransform, ref AudioSource audioSource, float volume = -1f, bool loop = false);
  }
}
