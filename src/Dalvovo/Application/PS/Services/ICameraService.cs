/*
 * Camera simulation service that exposes an ILogicCamera, applies a post-process parameter and
 * returns a bool, and switches the pivot by type and index.
 */
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
  public interface ICameraService : ISimulationService
  {
    public enum CameraPivotType
    {
      DEFAULT,
      DRIVING,
      EXTERNAL
    }

    ILogicCamera LogicCamera { get; }

    bool ChangePostProcess(CameraParametersEnum parameter, float value);

    void ChangePivot(ICameraService.CameraPivotType pivotType, int pivot);
  }
}
