namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{

  /// <summary>
  /// Element type for local creation.
  /// </summary>
  public enum LocalElements : short
  {
    /// <summary>
    /// No element type span it.
    /// </summary>
    None,
    /// <summary>
    /// Element used to define spawnpoints.
    /// </summary>
    SpawnPoints,
    /// <summary>
    /// Element used to define a exercise action triggers.
    /// </summary>
    Trigger,

    /// <summary>
    /// Element that represent exercise vehicle route.
    /// </summary>
    Route,

    /// <summary>
    /// Element that could be a object or array of objects.
    /// </summary>
    Object
  }
}
