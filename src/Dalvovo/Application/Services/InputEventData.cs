namespace Dalvovo.Application.Services
{
    /// <summary>
    /// Argument of the input service callbacks; the callers read nothing from it.
    /// </summary>
    public class InputEventData
    {
    }
}
