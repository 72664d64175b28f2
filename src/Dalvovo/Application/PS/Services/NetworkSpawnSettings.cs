/*
 * Carries a spawn parent and the reset-transform flag from a client to the server inside a spawn
 * RPC, with the parent held as a NetworkObjectReference.
 */
using Unity.Netcode;

namespace Dalvovo.Application.PS.Services
{
    public class NetworkSpawnSettings : INetworkSerializable
    {
        private NetworkObjectReference _parent;
        private bool _resetTransformToParent;

        public NetworkObjectReference Parent => _parent;
        public bool ResetTransformToParent => _resetTransformToParent;

        /// <summary>
        /// Lets the RPC layer create an empty instance that NetworkSerialize then fills.
        /// </summary>
        public NetworkSpawnSettings() { }

        public NetworkSpawnSettings(NetworkObject parent, bool resetTransformToParent)
        {
            _parent = parent;
            _resetTransformToParent = resetTransformToParent;
        }

        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
        {
            // Reading and writing share this method, so the field order must stay the same on both
            // ends.
            serializer.SerializeValue(ref _parent);
            serializer.SerializeValue(ref _resetTransformToParent);
        }
    }
}
