/// <summary>
/// Describes a pop-up: its title, its message, which buttons it shows, an optional auto-close time,
/// the monitor that shows it, and its accept and cancel callbacks.
/// </summary>
public enum BUTTON_FLAGS
{
    NONE,
    ACCEPT,
    CANCEL,
}

public interface IPopUpData
{
    public delegate void ButtonCallBack();

    string title { get; set; }
    string message { get; set; }
    BUTTON_FLAGS buttonsType { get; set; }
    bool autoClose { get; set; }
    float closeAtTime { get; set; }
    bool hideScreenOnShow { get; set; }
    bool defaultMonitor { get; set; }
    int indexMonitorShow { get; set; }
    ButtonCallBack acceptButtonSignal { get; set; }
    ButtonCallBack cancelButtonSignal { get; set; }
}
