/*
 * Receives an IDatabusService through Inject and declares Initialize, FixedUpdate and Dispose
 * steps.
 */
namespace Dalvovo.Application.PS.Services
{
  public interface IDatabusComponentWriter
  {
    void Inject(IDatabusService databusService);

    void Initialize();

    void FixedUpdate();

    void Dispose();
  }
}
