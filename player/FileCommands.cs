// The start's file command, standing for what a person picks in a file dialog: `file PATH`
// answers the next open or save dialog with PATH, and `file` alone cancels it.
using SFB;

public static class FileCommands
{
    /// <summary>Runs the command if it is the file command; false otherwise.</summary>
    public static bool TryExecute(string verb, string rest)
    {
        if (verb != "file") return false;
        StandaloneFileBrowser.Answer(rest);
        return true;
    }
}
