/*
 * Tags vehicle pieces; None is zero, so an unset field reads as None.
 */
namespace Dalvovo.Application.PS.Services
{
  public enum PieceType
  {
    None,
    ROOT,
    PHYSIC,
    GRAPHIC,
    CAMERA_PIVOT,
    PLAYER_SPAWNPOINTS,
    LIGHTS,
    EXTERNAL_CAMERA_PIVOTS,
  }
}
