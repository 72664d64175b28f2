/*
 * Lists message kinds in three groups. Values follow declaration order, StartSession 0 through
 * ElapsedTimeUpdate 9, so inserting an entry renumbers every entry after it.
 */
namespace Dalvovo.Application.PS.Services
{
  public enum MessageType
  {
    // Session-related messages
    StartSession,
    JoinSession,
    StopSession,

    // Simulator-related messages
    SimulatorAvailable,
    SimulatorInSession,
    SimulatorOutSession,

    // Misc messages
    Broadcast,
    Response,
    SimulationStart,
    ElapsedTimeUpdate
  }
}
