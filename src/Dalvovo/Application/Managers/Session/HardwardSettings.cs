namespace Dalvovo.Application.Managers.Session
{
    /// <summary>
    /// The station's display hardware: how many screens its cameras span.
    /// </summary>
    public class HardwardSettings
    {
        public int ScreensCount { get; set; } = 1;
    }
}
