using Assets.dalvovo.core.application.managers.exercise;
using Dalvovo.Application.Core.Orchestrator;

namespace Dalvovo.Application.PI.TM.Mvc.TrainingManagerMVC
{
  /// <summary>
  /// Interface for TM model, it will be called from any presenter to update TM model data.
  /// </summary>
  public interface ITMModel:IHook
  {
    #region Properties

    /// <summary>
    /// Exercice information in the current Appplication.
    /// </summary>
    ExerciseSetup CurrentExerciseSetup { get; }

    #endregion Properties
  }
}
