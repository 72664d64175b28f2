// Stand-in for SFB.StandaloneFileBrowser (UnityStandaloneFileBrowser): the system's open and
// save file dialogs. A person answers a dialog ahead of time: each answer queued with Answer
// (the start's `file PATH` command) is taken by the next dialog that opens, and a dialog with
// no answer queued, or answered with no path, is cancelled. A relative path is taken in the
// dialog's folder when that folder exists, as a dialog opens there.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        private static readonly Queue<string> _answers = new Queue<string>();

        /// <summary>Queues what the next dialog answers: a path, or null or "" to cancel it.</summary>
        public static void Answer(string path) => _answers.Enqueue(path?.Trim() ?? "");

        /// <summary>The chosen file (one, whatever multiselect says), or none when cancelled.
        /// A file that does not exist cannot be chosen, so the dialog is then cancelled.</summary>
        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            var path = Take(title, directory);
            if (path != "" && !File.Exists(path))
            {
                Debug.LogWarning($"[StandaloneFileBrowser] {title}: {path} does not exist");
                path = "";
            }
            return path == "" ? new string[0] : new[] { path };
        }

        /// <summary>The chosen path, with the extension added when it has none; "" when
        /// cancelled.</summary>
        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            var path = Take(title, directory);
            if (path != "" && !string.IsNullOrEmpty(extension) && Path.GetExtension(path) == "")
                path += "." + extension;
            return path;
        }

        private static string Take(string title, string directory)
        {
            var answer = _answers.Count > 0 ? _answers.Dequeue() : "";
            var folder = Directory.Exists(directory) ? directory : "";
            var path = answer == "" ? "" : Path.GetFullPath(Path.Combine(folder, answer));
            Debug.Log($"[StandaloneFileBrowser] {title}: {(path == "" ? "cancelled" : path)}");
            return path;
        }
    }
}
