using CabinBoard;

namespace Dalvovo.Application.PS.Managers
{
    /// <summary>
    /// The turret and panoramic camera angles the Dragon8x8 cabin reports in its JSON message,
    /// read from the cabin board by their JSON paths (Turret.Azimuth, PanoramicCamera.Elevation...).
    /// </summary>
    public static class JsonSignal
    {
        public static JsonAngles Turret { get; } = new JsonAngles(nameof(Turret));
        public static JsonAngles PanoramicCamera { get; } = new JsonAngles(nameof(PanoramicCamera));
    }

    /// <summary>
    /// Azimuth and elevation of one JSON object of the cabin message; 0 until the cabin sends them.
    /// </summary>
    public class JsonAngles
    {
        private readonly string _path;

        public JsonAngles(string path)
        {
            _path = path;
        }

        public double Azimuth => Board.Read(_path + ".Azimuth");
        public double Elevation => Board.Read(_path + ".Elevation");
    }
}
