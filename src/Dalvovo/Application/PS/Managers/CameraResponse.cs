using Unity.Netcode;

namespace Dalvovo.Application.PS.Managers
{
    /// <summary>
    /// Wire format of a camera reply. The serialization order is the byte layout, so sender and
    /// receiver must agree on it.
    /// </summary>
    public class CameraResponse : INetworkSerializable
    {
        internal int LastTimeStamp;
        /// <summary>
        /// Id is not serialized. On the receiving side it keeps its default of 0 unless it is set
        /// locally.
        /// </summary>
        internal int Id;
        internal ulong LocalClientId;
        internal bool PolaritySupported;
        internal bool ZoomSupported;
        internal bool GainSupported;
        internal bool OffsetSupported;
        public float Gain;
        public float Offset;
        internal float OffsetStep;
        internal float GainStep;
        internal double HorizontalFov;        /// Campo de visión horizontal.
        internal double VerticalFov;          /// Campo de visión vertical.
        public float Zoom;
        internal float ZoomStep;
        internal float PositionX;              /// Posición X de la cámara.
        internal float PositionY;              /// Posición Y de la cámara.
        internal float PositionZ;              /// Posición Z de la cámara.
        internal float Azimuth;                /// Azimuth.
        internal float Elevation;              /// Elevación.
        internal float CrossElevation;         /// Elevación cruzada, es interna de la cámara y no es configurable.
        internal int Polarity;               /// Polarity. 0 = blanco calor; 1 = negro calor; 2 = contraste
        internal bool Thermal;                 /// Selección de banda 0 = visual; 1 = térmica.
        internal int ThermalMonochrome;      /// Termal. 0 = blanco calor; 1 = negro calor; 2 = contraste

        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
        {
            // The field order here fixes the byte layout. Adding, removing or reordering a field
            // breaks peers built with the old order.
            serializer.SerializeValue(ref LastTimeStamp);
            serializer.SerializeValue(ref LocalClientId);
            serializer.SerializeValue(ref PolaritySupported);
            serializer.SerializeValue(ref ZoomSupported);
            serializer.SerializeValue(ref GainSupported);
            serializer.SerializeValue(ref OffsetSupported);
            
            serializer.SerializeValue(ref Gain);
            serializer.SerializeValue(ref Offset);
            serializer.SerializeValue(ref OffsetStep);
            serializer.SerializeValue(ref GainStep);
            serializer.SerializeValue(ref HorizontalFov);
            serializer.SerializeValue(ref VerticalFov);
            serializer.SerializeValue(ref Zoom);
            serializer.SerializeValue(ref ZoomStep);
            serializer.SerializeValue(ref PositionX);
            serializer.SerializeValue(ref PositionY);
            serializer.SerializeValue(ref PositionZ);
            serializer.SerializeValue(ref Azimuth);
            serializer.SerializeValue(ref Elevation);
            serializer.SerializeValue(ref CrossElevation);
            serializer.SerializeValue(ref Polarity);
            serializer.SerializeValue(ref Thermal);
            serializer.SerializeValue(ref ThermalMonochrome);
        }
    }
}
