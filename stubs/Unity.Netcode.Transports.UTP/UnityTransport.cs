// Stand-in for Netcode's Unity Transport (Unity.Netcode.Transports.UTP): it only keeps the
// address and port a session connects to, since the Netcode stand-in has no transport.
using UnityEngine;

namespace Unity.Netcode.Transports.UTP
{
    public class UnityTransport : NetworkTransport
    {
        public struct ConnectionAddressData
        {
            public string Address;
            public ushort Port;
        }

        public ConnectionAddressData ConnectionData;

        public void SetConnectionData(string ipv4Address, ushort port)
        {
            ConnectionData.Address = ipv4Address;
            ConnectionData.Port = port;
        }
    }
}
