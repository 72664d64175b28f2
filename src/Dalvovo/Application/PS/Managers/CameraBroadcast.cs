/*
 * Netcode message carrying a single string through NetworkSerialize.
 */
using Unity.Netcode;

namespace Dalvovo.Application.PS.Managers
{
    public class CameraBroadcast : INetworkSerializable
    {
        public string Message = "Server broadcast to clients";

        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
        {
            // false keeps full two-byte characters rather than a one-byte encoding.
            serializer.SerializeValue(ref Message, false);
        }
    }
}
