/*
 * Internal contract for registering IDatabusComponentWriter instances through AddWriter.
 */
namespace Dalvovo.Application.PS.Services
{
  internal interface IDatabusWriter
  {
    void AddWriter(IDatabusComponentWriter componentWriter);
  }
}
