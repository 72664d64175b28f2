/*
 * Lists camera behaviour kinds; DEFAULT, with value zero, is the only member.
 */
namespace Dalvovo.Application.PS.Services
{
    public enum CameraBehaviourType
    {
        DEFAULT
    }
}
