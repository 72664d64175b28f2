/*
 * Feeds throttle input and a normalized value. Callers pass an object to Block or Unblock it, and
 * IsBlocked reports whether it is blocked.
 */
namespace Dalvovo.Application.PS.Services
{
  public interface IThrottleComponent
  {
    void SetInput(float ratio);
    float NormalizedThrotle { get; set; }
    bool IsBlocked { get; }
    void Block(object obj);
    void Unblock(object obj);
    void ForceUnblock();
    float GetThrotle();
  }
}
