/*
 * Keeps at most one replay file open as a BinaryReader over a read-only FileStream, and remembers
 * the last path opened. Loading a file closes the previous reader first. Callers then share this
 * single reader, so each read advances it for every caller.
 */
using System;
using System.IO;
using UnityEngine;

namespace Dalvovo.Application.PI.Replay.Services
{
    public class ReplayFileManager : IReplayFileManager
    {
        private BinaryReader _binaryReader;
        private string _lastReplayFilePath;

        public bool LoadReplayFile(string filePath)
        {
            try
            {
                // The previous reader is closed even when the new file turns out to be missing, so
                // a failed load leaves no file open.
                CloseReplayFile();

                if (!File.Exists(filePath))
                {
                    Debug.LogError($"Replay file not found at {filePath}");
                    return false;
                }

                var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                _binaryReader = new BinaryReader(fileStream);
                // The path is recorded only on success and is kept after CloseReplayFile.
                _lastReplayFilePath = filePath;

                Debug.Log($"Replay file loaded successfully from {filePath}");
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError($"Failed to load replay file at {filePath}: {ex.Message}");
                return false;
            }
        }

        public void CloseReplayFile()
        {
            if (_binaryReader != null)
            {
                // Closing the reader also closes the FileStream it wraps.
                _binaryReader.Close();
                _binaryReader = null;
            }
        }

        public BinaryReader GetReplayDataReader()
        {
            if (_binaryReader == null)
            {
                // Returns null with only a warning, so callers that read from it will throw.
                Debug.LogWarning("No replay file is currently loaded.");
            }

            return _binaryReader;
        }

        public string GetLastReplayFilePath()
        {
            return _lastReplayFilePath;
        }
    }
}
