// Stand-in for StandaloneFileBrowser (SFB): the system's open-file dialog. A dialog is answered
// by the next path queued in Answers, as a person picks a file; with none queued it is
// cancelled and returns no path.
using System.Collections.Generic;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        public static readonly Queue<string> Answers = new Queue<string>();

        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
            => Answers.Count > 0 ? new[] { Answers.Dequeue() } : new string[0];
    }
}
