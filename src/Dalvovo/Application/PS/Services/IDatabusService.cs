/*
 * Declares a data bus addressed by a DatabusChannel and a DataBusKey. Write sends a DatabusObject,
 * and Read<T> returns a typed value for the same pair. Callbacks can subscribe separately to
 * writes and to changes, and each subscription has a matching unsubscribe.
 */
using Dalvovo.Application.Services;
using System;

namespace Dalvovo.Application.PS.Services
{
  public interface IDatabusService : ISimulationService
  {
    void SubscribeToWrite(DatabusChannel channel, DataBusKey key, Action<DatabusObject> callback);

    void UnsubscribeFromWrite(DatabusChannel channel, DataBusKey key, Action<DatabusObject> callback);

    void SubscribeToChange(DatabusChannel channel, DataBusKey key, Action<DatabusObject> callback);

    void UnsubscribeFromChange(DatabusChannel channel, DataBusKey key, Action<DatabusObject> callback);

    void Write(DatabusChannel channel, DataBusKey key, DatabusObject value);

    T Read<T>(DatabusChannel channel, DataBusKey key);
  }
}
