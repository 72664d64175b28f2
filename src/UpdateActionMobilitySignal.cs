/*
 * Signal with action ID and whether up or down moves are allowed.
 */
using Dalvovo.Application.Managers.Mvc;

public class UpdateActionMobilitySignal : Signal<short, bool, bool>
{
}
