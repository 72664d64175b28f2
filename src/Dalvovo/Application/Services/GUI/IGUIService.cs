/*
 * Declares the GUI service contract, a scene-change delegate, a list of screens, and three
 * interfaces that exist only to hold static Action fields. Those static fields act as global hook
 * points: any code can assign or invoke them. Like any static field, they are null until something
 * subscribes, so callers should use ?.Invoke.
 */
using System;
using UnityEngine;

namespace Dalvovo.Application.Services.GUI
{
    public interface IGUIService : IGlobalService
    {
        void ShowPopUp(IPopUpData data);
        event ChangeScenery OnChangeScenery;
    }

    public delegate void ChangeScenery(string scene);

    public enum ScreenEnum
    {
        None,
        PIStart,
        TM_NewLoadExercise,
        TM_ExerciseSetup,
        TM_ExerciseEditor,
        MissionControl,
        AddMission,
        AddMissionStudent,
        PSStatus,
        Replay
    }

    public interface IInfiniteProgressBarElement
    {
        public static Action onStopInfiniteProgressBar;
        public static Action<string, string> onShowInfiniteProgressBar;
    }

    public interface IPopUpElement
    {
        public static System.Action<IPopUpData> onShowPopUp;
    }

    public interface IProgressBarElement
    {
        public static Action<int> onProcessFinished;
        public static Action<System.Collections.Generic.Queue<string>> onShowProgressBar;
    }
}
