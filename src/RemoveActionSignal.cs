using Dalvovo.Application.Managers.Mvc;

/// <summary>
/// Event type, sibling index and element ID; removal is matched by position, not by action ID.
/// </summary>
public class RemoveActionSignal : Signal<TMEventsEnum, int, short>
{
}
