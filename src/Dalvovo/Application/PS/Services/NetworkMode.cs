/*
 * Lists network roles; NONE is zero and is therefore the default value.
 */
namespace Dalvovo.Application.PS.Services
{
  public enum NetworkMode
  {
    NONE,
    HOST,
    CLIENT,
    SERVER
  }
}
