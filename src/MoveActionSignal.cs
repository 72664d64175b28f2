/*
 * Signal with event type, action ID, new index and element ID, heard by ElementActionView.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;

public class MoveActionSignal : Signal<TMEventsEnum, short,int, short>
{
}
