namespace Dalvovo.Application.PS.Managers
{
    /// <summary>
    /// Axis element ids of the Dragon8x8 Rewired controller fed from JsonSignal: turret (_M) and
    /// panoramic camera azimuth (SOCR) and elevation (SOCP).
    /// </summary>
    public enum ControllerAxisMgs
    {
        SOCR_M = 5,
        SOCP_M = 6,
        SOCR = 7,
        SOCP = 8
    }
}
