/*
 * Signal type whose payload is a single short value.
 */
using Dalvovo.Application.Managers.Mvc;

public class UpdateRouteNodeIdSignal : Signal<short>
{
}
