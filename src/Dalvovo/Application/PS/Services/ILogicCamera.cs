/*
 * Creates a logic camera, sets its initial HFov and exposes its parameters.
 */
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
  public interface ILogicCamera
  {
    ILogicCameraParameters LogicCameraParameters { get; }

    void Create();

    void SetInitialHFov(float fov);
  }
}
