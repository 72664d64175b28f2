using Dalvovo.Application.Services;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Services
{
  /// <summary>
  /// Interface for TM camera service.
  /// </summary>
  public interface ITMCameraService : ITrainingManagerEditorService
  {
    /// <summary>
    /// Reference to game engine camera.
    /// </summary>
    Camera Camera { get; }

    /// <summary>
    /// Current camera min zoom use by camera to change the forced zoom.
    /// </summary>
    float MinZoom { get; }
    /// <summary>
    /// Current camera max zoom use by camera to change the forced zoom.
    /// </summary>
    float MaxZoom { get; }

    /// <summary>
    /// Update camera movement using mouse  position.
    /// </summary>
    void CameraMovement(Vector3 mousePosition);

    /// <summary>
    /// Update camera zoom using  scroll input  and  mouse positoin.
    /// </summary>
    void ChangeZoom(float scrollInput,Vector3 mousePosition);

    /// <summary>
    /// Update last position of mouse.
    /// </summary>
    void UpdateLastMousePosition(Vector3 mousePosition);
  }
}
