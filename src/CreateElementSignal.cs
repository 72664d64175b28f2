/*
 * Signal type whose payload is an element kind, a short and an int.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using UnityEngine;

public class CreateElementSignal : Signal<LocalElements, short, int>
{
}
