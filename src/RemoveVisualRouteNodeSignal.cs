/*
 * Signal type whose payload is two short values.
 */
using Dalvovo.Application.Managers.Mvc;

public class RemoveVisualRouteNodeSignal : Signal<short , short>
{
}
