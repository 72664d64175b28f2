namespace Dalvovo.Application.PS.Managers
{
    /// <summary>
    /// Button element ids of the Dragon8x8 Rewired controller: handbrake, next spawn, and start and
    /// stop recording.
    /// </summary>
    public enum ControllerButtonMgsax
    {
        FREIOMAO = 0,
        BOT2M = 1,
        START = 2,
        STOP = 3
    }
}
