using System.IO;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Owns the single shared reader for the current replay file.
    /// </summary>
    public interface IReplayFileManager
    {
        bool LoadReplayFile(string filePath);
        void CloseReplayFile();
        /// <summary>
        /// Gets the replay data as a BinaryReader for reading replay information.
        /// </summary>
        BinaryReader GetReplayDataReader();
        /// <summary>
        /// Returns the last path loaded successfully, even after the file has been closed.
        /// </summary>
        public string GetLastReplayFilePath();
    }
}
