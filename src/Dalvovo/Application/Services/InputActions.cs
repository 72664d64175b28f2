namespace Dalvovo.Application.Services
{
    /// <summary>
    /// Input action ids under the names the services subscribe with; each is the RewiredActions
    /// action of the same name.
    /// </summary>
    public static class InputActions
    {
        public const int RESET_TRAFFIC = RewiredActions.Traffic.ResetTraffic;
    }
}
