/*
 * Maps input action names to the integer ids that IInputService methods take, such as
 * GetButton(int), GetAxis(int) and the Subscribe and Unsubscribe calls. The ids are grouped into
 * nested static classes by category. Each constant carries Rewired's ActionIdFieldInfo attribute
 * with a category name and a friendly name. Every id across these classes is distinct, so no two
 * actions share a lookup. Because the values are const, they are fixed at build time in every
 * caller.
 */
using UnityEngine;
using Rewired;
using Dalvovo.Application.Services;
using System;

namespace Dalvovo.Application.Services
{
  /// <summary>
  /// Static holder only; the nesting lets callers write RewiredActions.Category.Name, so
  /// RewiredActions.Vehicle.Brake yields 1.
  /// </summary>
  public static class RewiredActions
  {
    /// <summary>
    /// Camera
    /// </summary>
    public static class Camera
    {
      /// <summary>
      /// Camera adjustment ids run consecutively from ZoomUp 18 to Polarity 24, with Up before Down
      /// in each pair.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "ZoomUp")]
      public const int ZoomUp = 18;

      /// <summary>
      /// ZoomDown is ZoomUp plus one, which gives 19.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "ZoomDown")]
      public const int ZoomDown = 19;

      /// <summary>
      /// BrightnessUp, 20, starts the brightness pair; CameraParametersEnum also names BRIGHTNESS.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "BrightnessUp")]
      public const int BrightnessUp = 20;

      /// <summary>
      /// BrightnessDown is BrightnessUp plus one, which gives 21.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "BrightnessDown")]
      public const int BrightnessDown = 21;

      /// <summary>
      /// GainUp, 22, starts the gain pair.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "GainUp")]
      public const int GainUp = 22;

      /// <summary>
      /// GainDown is GainUp plus one, which gives 23.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "GainDown")]
      public const int GainDown = 23;

      /// <summary>
      /// Polarity is a single id, 24, with no Up or Down pair, just as
      /// ICameraParameters.TogglePolarity takes no argument.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Polarity")]
      public const int Polarity = 24;

      /// <summary>
      /// Driving's id, 87, sits just after External8's 86, although Driving is declared before the
      /// External group.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action0")]
      public const int Driving = 87;

      /// <summary>
      /// External1 to External8 take the consecutive ids 79 to 86, so ExternalN is 78 + N; for
      /// example, External5 is 78 + 5 = 83.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action0")]
      public const int External1 = 79;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action1")]
      public const int External2 = 80;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action2")]
      public const int External3 = 81;

      /// <summary>
      /// External4 follows the same rule: 78 + 4 = 82.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action3")]
      public const int External4 = 82;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action4")]
      public const int External5 = 83;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action5")]
      public const int External6 = 84;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action6")]
      public const int External7 = 85;

      /// <summary>
      /// External8, 86, closes the block; the next id, 87, belongs to Driving.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action7")]
      public const int External8 = 86;
    }

    /// <summary>
    /// Dragon8x8
    /// </summary>
    public static class Dragon8x8
    {
      /// <summary>
      /// The turret ids, 16 and 17, lie just below the camera block that starts at 18.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dragon8x8", friendlyName = "TurretAzimuth")]
      public const int TurretAzimuth = 16;

      /// <summary>
      /// TurretElevation is TurretAzimuth plus one, which gives 17; DataBusKey also lists
      /// TurretAzimuth and TurretElevation.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dragon8x8", friendlyName = "TurretElevation")]
      public const int TurretElevation = 17;

      /// <summary>
      /// The panoramic camera ids are not consecutive: azimuth is 27 and elevation is 25, and 26
      /// appears nowhere in these classes.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dragon8x8", friendlyName = "PanoramicCameraElevation")]
      public const int PanoramicCameraAzimuth = 27;

      /// <summary>
      /// Elevation, 25, is below azimuth's 27, so the two ids cannot be treated as an offset pair.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Dragon8x8", friendlyName = "PanoramicCameraElevation")]
      public const int PanoramicCameraElevation = 25;
    }

    /// <summary>
    /// Environment
    /// </summary>
    public static class Environment
    {
      /// <summary>
      /// The day phase ids, 50 to 53, follow DayPhaseType's order, so each id is 50 plus the phase
      /// value; Sunset is 50 + 2 = 52.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "DayPhaseSunrise")]
      public const int DayPhaseSunrise = 50;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "DayPhaseDay")]
      public const int DayPhaseDay = 51;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "DayPhaseSunset")]
      public const int DayPhaseSunset = 52;

      /// <summary>
      /// DayPhaseNight, 53, ends the phase group and corresponds to DayPhaseType value 3.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "DayPhaseNight")]
      public const int DayPhaseNight = 53;

      /// <summary>
      /// The weather ids, 54 to 58, follow WeatherType's order from Sunny to Snow, so Hail is 54 +
      /// 3 = 57.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "Sunny")]
      public const int Sunny = 54;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "Cloudy")]
      public const int Cloudy = 55;

      /// <summary>
      /// Rainy lines up with WeatherType.Rain, value 2, which gives 54 + 2 = 56.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "Rainy")]
      public const int Rainy = 56;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "Hail")]
      public const int Hail = 57;

      /// <summary>
      /// Snow, 58, ends the weather block; 59 appears nowhere in these classes.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "Snow")]
      public const int Snow = 58;

      /// <summary>
      /// The intensity ids, 60 and 62, are not adjacent; 61 appears nowhere in these classes.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "WeatherIntensityUp")]
      public const int WeatherIntensityUp = 60;

      /// <summary>
      /// WeatherIntensityDown is 62, two above WeatherIntensityUp.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "WeatherIntensityDown")]
      public const int WeatherIntensityDown = 62;

      /// <summary>
      /// Fog, SlipperyRoad and Aquaplanning take 63 to 65 in EnvironmentEventType's order, so each
      /// id is 63 plus the event value; the last is 63 + 2 = 65.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "Fog")]
      public const int Fog = 63;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SlipperyRoad")]
      public const int SlipperyRoad = 64;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Environment", friendlyName = "Aquaplanning")]
      public const int Aquaplanning = 65;
    }

    /// <summary>
    /// Record
    /// </summary>
    public static class Record
    {
      /// <summary>
      /// The record ids, 28 and 29, sit between the panoramic camera ids and the spawn block;
      /// BabelSignal also lists StartRecord and StopRecord.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Record", friendlyName = "StartRecord")]
      public const int StartRecord = 28;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Record", friendlyName = "StopRecord")]
      public const int StopRecord = 29;
    }

    /// <summary>
    /// Spawn
    /// </summary>
    public static class Spawn
    {
      /// <summary>
      /// NextSpawn is 34, one below SpawnAt1; ISpawnerManager also declares a NextSpawn method.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Spawn", friendlyName = "NextSpawn")]
      public const int NextSpawn = 34;

      /// <summary>
      /// SpawnAt1 to SpawnAt8 take 35 to 42, so SpawnAtN is 34 + N; SpawnAt6 is 34 + 6 = 40.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Spawn", friendlyName = "SpawnAt1")]
      public const int SpawnAt1 = 35;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Spawn", friendlyName = "SpawnAt2")]
      public const int SpawnAt2 = 36;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Spawn", friendlyName = "SpawnAt3")]
      public const int SpawnAt3 = 37;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Spawn", friendlyName = "SpawnAt4")]
      public const int SpawnAt4 = 38;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Spawn", friendlyName = "SpawnAt5")]
      public const int SpawnAt5 = 39;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Spawn", friendlyName = "SpawnAt6")]
      public const int SpawnAt6 = 40;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Spawn", friendlyName = "SpawnAt7")]
      public const int SpawnAt7 = 41;

      /// <summary>
      /// SpawnAt8, 42, ends the spawn block; the TrainingManager ids start at 43.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Spawn", friendlyName = "SpawnAt8")]
      public const int SpawnAt8 = 42;
    }

    /// <summary>
    /// Traffic
    /// </summary>
    public static class Traffic
    {
      /// <summary>
      /// ResetTraffic is 88, the highest id in these classes; ITrafficService exposes a method of
      /// the same name.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "ResetTraffic")]
      public const int ResetTraffic = 88;
    }

    /// <summary>
    /// TrainingManager
    /// </summary>
    public static class TrainingManager
    {
      /// <summary>
      /// The TrainingManager ids run consecutively from AddElement 43 to Mouse_Y 47.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "TrainingManager", friendlyName = "AddElement")]
      public const int AddElement = 43;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "TrainingManager", friendlyName = "SelectElement")]
      public const int SelectElement = 44;

      /// <summary>
      /// Zoom here is 45, separate from the Camera class's ZoomUp 18 and ZoomDown 19.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "TrainingManager", friendlyName = "Zoom")]
      public const int Zoom = 45;

      /// <summary>
      /// Mouse_X is 46 and Mouse_Y is 47; the constant names use underscores where the friendly
      /// names have spaces.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "TrainingManager", friendlyName = "Mouse X")]
      public const int Mouse_X = 46;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "TrainingManager", friendlyName = "Mouse Y")]
      public const int Mouse_Y = 47;
    }

    /// <summary>
    /// Vehicle
    /// </summary>
    public static class Vehicle
    {
      /// <summary>
      /// Brake
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Brake")]
      public const int Brake = 1;

      /// <summary>
      /// Throttle
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Throttle")]
      public const int Throttle = 2;

      /// <summary>
      /// SteeringWheel
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "SteeringWheel")]
      public const int SteeringWheel = 3;

      /// <summary>
      /// Handbrake
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "HandBrake")]
      public const int HandBrake = 4;

      /// <summary>
      /// Key
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Key")]
      public const int Key = 48;

      /// <summary>
      /// Gear is 67, apart from the driving ids 1 to 4 and Key's 48; 66 appears nowhere in these
      /// classes.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Gear")]
      public const int Gear = 67;
    }

    /// <summary>
    /// VehicleLights
    /// </summary>
    public static class VehicleLights
    {
      /// <summary>
      /// Position, Dips and Beams take 68 to 70, which equals 68 plus VehicleLightType values 0 to
      /// 2.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "VehicleLights", friendlyName = "Position")]
      public const int Position = 68;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "VehicleLights", friendlyName = "Dips")]
      public const int Dips = 69;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "VehicleLights", friendlyName = "Beams")]
      public const int Beams = 70;

      /// <summary>
      /// Ids 71 and 72 appear nowhere, and no constant here covers the Brake or Backward light
      /// types. LBlinker 73 is 68 plus BlinkLeft's value 5.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "VehicleLights", friendlyName = "LBlinker")]
      public const int LBlinker = 73;

      /// <summary>
      /// RBlinker, 74, is 68 plus BlinkRight's value 6.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "VehicleLights", friendlyName = "RBlinker")]
      public const int RBlinker = 74;

      /// <summary>
      /// From FFog on, the order departs from VehicleLightType, which places Warning before the
      /// fogs and Emergency last, so the 68 offset no longer holds.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "VehicleLights", friendlyName = "FFog")]
      public const int FFog = 75;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "VehicleLights", friendlyName = "BFog")]
      public const int BFog = 76;

      [Rewired.Dev.ActionIdFieldInfo(categoryName = "VehicleLights", friendlyName = "Emergency")]
      public const int Emergency = 77;

      /// <summary>
      /// Warning, 78, is the last light id; BabelSignal's light list has WarningLights but no
      /// emergency entry.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(categoryName = "VehicleLights", friendlyName = "Warning")]
      public const int Warning = 78;
    }
  }
}
