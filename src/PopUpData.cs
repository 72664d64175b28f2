/// <summary>
/// Holds the settings of one pop-up: its text, which buttons it shows, whether and when it closes
/// on its own, display options, and the accept and cancel callbacks. The three Initialize overloads
/// each set a nested subset of these values; none of them sets hideScreenOnShow, defaultMonitor or
/// indexMonitorShow, so those keep whatever values they held before.
/// </summary>
public class PopUpData : IPopUpData
{
    public string title { get; set; }
    public string message { get; set; }
    public BUTTON_FLAGS buttonsType { get; set; }
    public bool autoClose { get; set; }
    public float closeAtTime { get; set; }
    public bool hideScreenOnShow { get; set; }
    public bool defaultMonitor { get; set; }
    public int indexMonitorShow { get; set; }
    public IPopUpData.ButtonCallBack acceptButtonSignal { get; set; }
    public IPopUpData.ButtonCallBack cancelButtonSignal { get; set; }

    public void Initialize(
        string title,
        string message,
        BUTTON_FLAGS buttonFlag,
        bool autoClose,
        float closeAtTime,
        IPopUpData.ButtonCallBack acceptButtonSignal,
        IPopUpData.ButtonCallBack cancelButtonSignal)
    {
        this.title = title;
        this.message = message;
        this.autoClose = autoClose;
        this.buttonsType = buttonFlag;
        this.closeAtTime = closeAtTime;
        this.acceptButtonSignal = acceptButtonSignal;
        this.cancelButtonSignal = cancelButtonSignal;
    }

    /// <summary>
    /// Leaves cancelButtonSignal as it was, so an instance reused after the seven-argument overload
    /// keeps its earlier cancel callback.
    /// </summary>
    public void Initialize(
        string title,
        string message,
        BUTTON_FLAGS buttonFlag,
        bool autoClose,
        float closeAtTime,
        IPopUpData.ButtonCallBack acceptButtonSignal)
    {
        this.title = title;
        this.message = message;
        this.autoClose = autoClose;
        this.buttonsType = buttonFlag;
        this.closeAtTime = closeAtTime;
        this.acceptButtonSignal = acceptButtonSignal;
    }

    public void Initialize(
        string title,
        string message,
        BUTTON_FLAGS buttonFlag,
        bool autoClose,
        float closeAtTime)
    {
        this.title = title;
        this.message = message;
        this.autoClose = autoClose;
        this.buttonsType = buttonFlag;
        this.closeAtTime = closeAtTime;
    }

    /// <summary>
    /// This nested delegate is a separate type from IPopUpData.ButtonCallBack, which is the type
    /// the callback properties use.
    /// </summary>
    public delegate void ButtonCallBack();
}
