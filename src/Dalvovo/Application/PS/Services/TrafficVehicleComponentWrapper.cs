using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// A traffic car: the traffic system's vehicle with the body colour it was given and the stop
    /// asked by a waypoint.
    /// </summary>
    public class TrafficVehicleComponentWrapper : Gley.TrafficSystem.VehicleComponent
    {
        private const string _COLOR_PROPERTY = "_BaseColor";

        [SerializeField] private MeshRenderer _bodyRenderer;
        [SerializeField] private int _bodyMaterialIndex;

        private Color _vehicleColor = Color.white;

        /// <summary>
        /// Setting it paints the body.
        /// </summary>
        public Color VehicleColor
        {
            get => _vehicleColor;
            set => ConfigureVehicleColor(value);
        }

        public void ConfigureVehicleColor(Color color)
        {
            _vehicleColor = color;

            MaterialPropertyBlock block = new MaterialPropertyBlock();
            _bodyRenderer.GetPropertyBlock(block, _bodyMaterialIndex);
            block.SetColor(_COLOR_PROPERTY, color);
            _bodyRenderer.SetPropertyBlock(block, _bodyMaterialIndex);
        }

        /// <summary>
        /// Halts the car where it is until it leaves the road.
        /// </summary>
        public void StopSignal(int vehicleIndex)
        {
            MovementInfo.SetMaxSpeedCorrectionPercent(0);
        }

        /// <summary>
        /// A car back in the pool drives again at full speed on its next trip.
        /// </summary>
        public override void DeactivateVehicle()
        {
            MovementInfo?.SetMaxSpeedCorrectionPercent(1);
            base.DeactivateVehicle();
        }
    }
}
