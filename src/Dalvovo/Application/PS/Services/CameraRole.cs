/*
 * Lists camera roles in order: Left (0), Main (1), MainRight (2) and Right (3).
 */
namespace Dalvovo.Application.PS.Services
{
  public enum CameraRole
  {
    Left,
    Main,
    MainRight,
    Right
  }
}
