using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// The global audio of the application, started with the other global services.
    /// </summary>
    public interface IAudioService : IGlobalService
    {
    }
}
