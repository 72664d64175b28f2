/*
 * Payloads for the UDP discovery messages, plus a plain record of a found simulator.
 */
using Unity.Netcode;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    public class PSBroadcastData : INetworkSerializable
    {
        public string Ip;
        public ushort Port;
        public string SerialNumber;
        public MessageType Message;

        /// <summary>
        /// One method both writes and reads, so the field order here is the wire format, and all
        /// peers must use the same order.
        /// </summary>
        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
        {
            serializer.SerializeValue(ref Ip);
            serializer.SerializeValue(ref Port);
            serializer.SerializeValue(ref SerialNumber);
            serializer.SerializeValue(ref Message);
        }
    } 
    
    public class PSBroadcastParameters : INetworkSerializable
    {
        public string SerialNumber;
        public string Params;
        public MessageType Message;

        /// <summary>
        /// The same rule applies here: changing this field order breaks decoding on peers that
        /// still use the old order.
        /// </summary>
        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
        {
            serializer.SerializeValue(ref SerialNumber);
            serializer.SerializeValue(ref Params);
            serializer.SerializeValue(ref Message);
        }
    }

    public class SimulatorData
    {
        public string SerialNumber;
        public string Ip;
        public ushort Port;
    }
}
