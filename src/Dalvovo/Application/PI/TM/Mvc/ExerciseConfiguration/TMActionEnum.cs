namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{

  /// <summary>
  /// Enums for differents type of actions
  /// </summary>
  public enum TMActionEnum
  {
    /// <summary>
    /// Sound action.
    /// </summary>
    Audio, 
    /// <summary>
    /// Video action.
    /// </summary>
    Video,
    /// <summary>
    /// Image action.
    /// </summary>
    Image,

    /// <summary>
    /// Relocation action.
    /// </summary>
    Relocate,
    /// <summary>
    /// Change hour action.
    /// </summary>
    Hour,
    /// <summary>
    /// Change weather  action.
    /// </summary>
    Weather,
    /// <summary>
    /// Create a new route action.
    /// </summary>
    Route,
    /// <summary>
    /// Timer  action.
    /// </summary>
    Timer
  }
}
