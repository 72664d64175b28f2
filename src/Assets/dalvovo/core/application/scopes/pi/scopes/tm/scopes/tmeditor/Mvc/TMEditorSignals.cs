/*
 * Declares the signals the training manager editor uses to announce its exit and to rebuild a
 * saved exercise. One signal creates an element, and the others carry that element's properties,
 * events and actions, keyed by its short id.
 */
using Assets.dalvovo.core.application.managers.exercise;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc.screen;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;

namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc
{
    public class ExitTMEditorSignal : Signal
    {
    }

    public class CreateExerciseElementFromSaveSignal : Signal<ExerciseSetup.ExerciseElementStruct>
    {
    }
    public class LoadPropertiesFromSaveSignal : Signal<short, ExerciseSetup.IndividualProperty>
    {
    } 
    public class LoadEventFromSaveSignal : Signal<short, ExerciseSetup.ExerciseEventStruct>
    {
    }
    /// <summary>
    /// Also carries the index of the route node that this property belongs to.
    /// </summary>
    public class LoadSecondaryPropertiesFromSaveSignal : Signal<short, short, ExerciseSetup.IndividualProperty>
    {
    }
    /// <summary>
    /// Also carries the event type, so a listener can attach the action to the event it belongs to.
    /// </summary>
    public class LoadActionFromSaveSignal : Signal<short, TMEventsEnum, ExerciseSetup.ExerciseActionStruct>
    {
    }
}
