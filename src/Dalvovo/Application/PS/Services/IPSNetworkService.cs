/*
 * Network service with events for a client connecting or disconnecting, each carrying a ulong, and
 * an event for the server connecting.
 */
using Dalvovo.Application.Services;
using System;

namespace Dalvovo.Application.PS.Services
{
  public interface IPSNetworkService : IPSService
  {
    event Action<ulong> OnClientConnected;
    event Action<ulong> OnClientDisconnected;
    event Action OnServerConnected;
  }
}
