using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
  /// <summary>
  /// One part of a vehicle. InjectDependencies must come before InitWithDependencies.
  /// </summary>
  public interface IVehicleComponent : IContainer
  {
    /// <summary>
    /// Init has no dependencies, so it may run before injection.
    /// </summary>
    void Init();

    void Shutdown();

    void InjectDependencies(IConfigurableVehicle configurableVehicle);

    void InitWithDependencies();

    /// <summary>
    /// OnUpdate and OnFixedUpdate are driven per frame and per physics step.
    /// </summary>
    void OnUpdate();
    void OnFixedUpdate();

    void OnStartSpawn();

    void OnFinishSpawn();

    // Set if the physics are enabled
    void EnablePhysics();

    /// <summary>
    /// Paired with EnablePhysics.
    /// </summary>
    void DisablePhysics();

    // Respawn properly the vehicle at that transform
    void OnRespawn(Transform transform);
  }
}
