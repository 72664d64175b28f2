namespace Dalvovo.Application.PS.Managers
{
    /// <summary>
    /// Axis element ids of the Dragon8x8 Rewired controller fed from the Babel service. They share
    /// the axis index map with ControllerAxisMgs, so the two enums keep distinct values.
    /// </summary>
    public enum ControllerAxisMgsax
    {
        accelerador = 0,
        freio = 1,
        VOLANTEEXT = 2,
        rpmCourse = 3,
        VIBRATIONCYLENCE = 4
    }
}
