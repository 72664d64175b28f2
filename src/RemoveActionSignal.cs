/*
 * Signal with event type, sibling index and element ID, heard by action rows.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;

public class RemoveActionSignal : Signal<TMEventsEnum, int, short>
{
}
