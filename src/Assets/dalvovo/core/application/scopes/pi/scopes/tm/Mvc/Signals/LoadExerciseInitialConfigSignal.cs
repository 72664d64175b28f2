/*
 * Declares a signal whose payload is an exercise's initial configuration, taken from
 * ExerciseSetup.
 */
using Assets.dalvovo.core.application.managers.exercise;
using Dalvovo.Application.Managers.Mvc;

namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.Mvc.Signals
{
    public class LoadExerciseInitialConfigSignal : Signal<ExerciseSetup.ExerciseInitialConfig>
    {
    }
}
