/// <summary>
/// Lists the ignition states, with AccOn as the zero value, and declares a component driven by a
/// key input.
/// </summary>
public enum IgnitionState
{
    Off = -1,
    AccOn = 0,
    Start = 1,
}

public interface IIgnitionComponent
{
    IgnitionState CurrentIgnitionState { get; }
    void SetInputs(bool key);
    IgnitionState GetIgnitionState();
}
