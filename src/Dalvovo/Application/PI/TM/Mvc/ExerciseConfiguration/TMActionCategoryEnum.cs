using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
  /// <summary>
  /// Groups exercise actions for the editor. None is placed last, so it is not the default value of
  /// the enum.
  /// </summary>
  public enum TMActionCategoryEnum
  {
    /// <summary>
    /// Multimedia actions to be able to do a action.
    /// </summary>
    Multimedia,
    /// <summary>
    /// Enviroment actions to be able to do a action.
    /// </summary>
    Enviroment,
    /// <summary>
    /// Other kind of actions .
    /// </summary>
    Miscelaneus,
    /// <summary>
    /// Sits after the real categories, so its value is 3, not 0.
    /// </summary>
    None
  }
}
