/*
 * Lists spawn point kinds; BASE is zero and is the default for unset fields.
 */
namespace Dalvovo.Application.PS.Services
{
  public enum SpawnPointType
  {
    BASE,
    ARTICULATED,
    LONG,
    INSTRUCTOR
  }
}
