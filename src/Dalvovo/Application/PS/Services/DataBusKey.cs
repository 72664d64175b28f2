/*
 * Lists the keys that, paired with a DatabusChannel, address every IDatabusService write, read and
 * subscription. The keys cover geolocation time and coordinates, pitch, roll and yaw, frame
 * velocities, turret and camera angles, camera settings with their step and support flags,
 * positions and the current vehicle speed.
 */
namespace Dalvovo.Application.PS.Services
{
  public enum DataBusKey
  {
    GeolocalizationDataTime,
    Latitude,
    Longitude,
    Altitude,
    Pitch,
    Roll,
    Yaw,
    HeadingPosition,
    EastFrameVelocity,
    NorthFrameVelocity,
    DownFrameVelocity,
    TurretAzimuth,
    TurretElevation,
    TurretCrossElevation,
    Id,
    Offset,
    Gain,
    OffsetStep,
    GainStep,
    HorizontalFov,
    VerticalFov,
    Zoom,
    ZoomStep,
    PositionX,
    PositionY,
    PositionZ,
    Azimuth,
    Elevation,
    CrossElevation,
    Polarity,
    Thermal,
    ThermalMonochrome,
    SupportedCameraParameters,
    OffsetSupported,
    PolaritySupported,
    GainSupported,
    ZoomSupported,
    CurrentVehicleSpeed
  }
}
