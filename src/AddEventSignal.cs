/*
 * Signal carrying an event type and element ID, heard by ElementEventContainerView.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;

public class AddEventSignal : Signal<TMEventsEnum, short>
{
}
