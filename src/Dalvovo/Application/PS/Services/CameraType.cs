/*
 * Lists camera type kinds; MAIN, with value zero, is the only member.
 */
namespace Dalvovo.Application.PS.Services
{
    public enum CameraType
    {
        MAIN
    }
}
