using Dalvovo.Application.PI.Instructor.Services;

namespace Dalvovo.Application.Managers.Session
{
    /// <summary>
    /// The part of the session every station of it shares.
    /// </summary>
    public class NetSimulatorInfo
    {
        public string Scenery { get; }

        public NetSimulatorInfo(SessionInfo session)
        {
            Scenery = session.scenery;
        }
    }
}
