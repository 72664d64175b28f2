/*
 * Represents a vehicle assembled from pieces. It reports readiness, looks up components by
 * PieceType or by interior type (with TryGet and Has variants), has hooks for the start and finish
 * of spawning, toggles physics, respawns at a transform and shuts down.
 */
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
  public interface IConfigurableVehicle
  {
    bool IsReady();

    Transform PlayerTransform { get; }

    T GetComponentByPiece<T>(PieceType pieceType) where T : Component;

    T GetInteriorComponent<T>() where T : class;

    bool HasInteriorComponent<T>() where T : class;

    bool TryGetInteriorComponent<T>(out T component) where T : class;

    void OnStartSpawn();

    void OnFinishSpawn();

    void EnablePhysics();

    void DisablePhysics();

    void Respawn(Transform transform);

    void Shutdown();
  }
}
