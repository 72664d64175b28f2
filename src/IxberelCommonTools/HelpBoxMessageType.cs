/*
 * Severity levels for help-box messages, with None as the default.
 */
namespace IxberelCommonTools
{
    public enum HelpBoxMessageType
    {
        None,
        Info,
        Warning,
        Error,
    }
}
