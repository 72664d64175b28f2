/*
 * Publishes the logic camera's parameters to the Camera channel on every fixed step: identity,
 * image controls and their step sizes, field of view, position, angles, polarity, thermal values
 * and support flags. The parameters object is fetched from the component again each step, so a
 * replaced object is picked up; Initialize and Dispose do nothing.
 */
namespace Dalvovo.Application.PS.Services
{
    public class LogicCameraWriter : ComponentWriter<ILogicCamera, LogicCameraWriter>, IDatabusComponentWriter
    {
        public void Dispose()
        {
        }

        public void FixedUpdate()
        {
            // Fetched once per step, so all keys written in this step come from the same object;
            // every key is rewritten whether or not it changed, so write subscribers fire each
            // step and change subscribers only on differences.
            var logicCameraParameters = _component.LogicCameraParameters;
            
            // Each value is stored boxed in its property's own type, and Read does not convert
            // between numeric types, so a reader must ask for exactly that type.
            Write(DatabusChannel.Camera, DataBusKey.Id, logicCameraParameters.Id);
            
            Write(DatabusChannel.Camera, DataBusKey.Offset, logicCameraParameters.Offset);
            Write(DatabusChannel.Camera, DataBusKey.Gain, logicCameraParameters.Gain);
            
            Write(DatabusChannel.Camera, DataBusKey.OffsetStep, logicCameraParameters.OffsetStep);
            Write(DatabusChannel.Camera, DataBusKey.GainStep, logicCameraParameters.GainStep);
            
            Write(DatabusChannel.Camera, DataBusKey.HorizontalFov, logicCameraParameters.HorizontalFov);
            Write(DatabusChannel.Camera, DataBusKey.VerticalFov, logicCameraParameters.VerticalFov);
            
            Write(DatabusChannel.Camera, DataBusKey.Zoom, logicCameraParameters.Zoom);
            Write(DatabusChannel.Camera, DataBusKey.ZoomStep, logicCameraParameters.ZoomStep);
            
            Write(DatabusChannel.Camera, DataBusKey.PositionX, logicCameraParameters.PositionX);
            Write(DatabusChannel.Camera, DataBusKey.PositionY, logicCameraParameters.PositionY);
            Write(DatabusChannel.Camera, DataBusKey.PositionZ, logicCameraParameters.PositionZ);
            
            Write(DatabusChannel.Camera, DataBusKey.Azimuth, logicCameraParameters.Azimuth);
            Write(DatabusChannel.Camera, DataBusKey.Elevation, logicCameraParameters.Elevation);
            
            Write(DatabusChannel.Camera, DataBusKey.CrossElevation, logicCameraParameters.CrossElevation);

            Write(DatabusChannel.Camera, DataBusKey.Polarity, logicCameraParameters.Polarity);

            Write(DatabusChannel.Camera, DataBusKey.Thermal, logicCameraParameters.Thermal);
            Write(DatabusChannel.Camera, DataBusKey.ThermalMonochrome, logicCameraParameters.ThermalMonochrome);

            Write(DatabusChannel.Camera, DataBusKey.OffsetSupported, logicCameraParameters.OffsetSupported);
            Write(DatabusChannel.Camera, DataBusKey.PolaritySupported, logicCameraParameters.PolaritySupported);
            Write(DatabusChannel.Camera, DataBusKey.GainSupported, logicCameraParameters.GainSupported);
            Write(DatabusChannel.Camera, DataBusKey.ZoomSupported, logicCameraParameters.ZoomSupported);
        }

        public void Initialize()
        {
            
        }
    }
}
