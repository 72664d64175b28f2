/*
 * Signal with event type and element ID, heard by ElementEventView to remove rows.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;

public class RemoveEventSignal : Signal<TMEventsEnum, short>
{
}
