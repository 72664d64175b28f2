namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Delegate for replay progress.
    /// </summary>
    public delegate void ReplayProgress(int currentIndex);
}
