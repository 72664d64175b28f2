/*
 * Creates an object from a prefab and passes it to onSpawn; spawnSettings may be omitted. The
 * service also exposes an event that delivers a GameObject.
 */
using Dalvovo.Application.Services;
using System;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
  public interface IInstantiateService : ISimulationService
  {
    event Action<GameObject> OnReplayGameObjectSpawned;
    void Create(GameObject prefab, Action<GameObject> onSpawn, SpawnSettings spawnSettings = null);
  }
}
