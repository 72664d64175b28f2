using Dalvovo.Application.Managers.Mvc;

/// <summary>
/// Event type plus element ID identify the event view to close.
/// </summary>
public class RemoveEventSignal : Signal<TMEventsEnum, short>
{
}
