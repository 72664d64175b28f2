using System.IO;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Owns the single shared reader for the current replay file.
    /// Only one replay file is open at a time; the data reader is meant for use between
    /// LoadReplayFile and CloseReplayFile.
    /// </summary>
    public interface IReplayFileManager
    {
        /// <summary>
        /// Returns false when the file could not be loaded.
        /// </summary>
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
