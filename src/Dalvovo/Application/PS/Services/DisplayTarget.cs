/*
 * Lists eight display targets; Display1 has value 0, so Display3 is 2.
 */
namespace Dalvovo.Application.PS.Services
{
    public enum DisplayTarget
    {
        Display1,
        Display2,
        Display3,
        Display4,
        Display5,
        Display6,
        Display7,
        Display8
    }
}
