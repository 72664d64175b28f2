/*
 * Identifies recorders by a short ID and declares the recorder contract: recording frames by index
 * into a memory stream between start and stop, deciding whether to be added, and resetting to
 * defaults.
 */
using System.IO;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Values are set explicitly, negative for the header and end entries and positive for recorder
    /// kinds, and short is the underlying type.
    /// </summary>
    public enum RecorderID : short
    {
        END_RECORDER = -3,
        END_GAMEOBJECT = -2,
        HEADER = -1,
        TRANSFORM = 1,
        GRAPHIC_VEHICLE = 2,
        ROOT_VEHICLE = 3,
        GEOLOCALIZATION_VEHICLE = 4,
        INCLINATION_VEHICLE = 5,
        DIRECTIONAL_VELOCITY_VEHICLE = 6,
        PHYSICS = 7,
        TURRET_TRANSFORM = 8,
    }

    public interface IRecorder
    {
        RecorderID ID { get; }
        MemoryStream RecordStream { get; }
        void StartRecording();
        void StopRecording();
        void Record(int frameIndex);

        bool ShouldAddRecorder();

        void DefaultConfiguration();
    }
}
