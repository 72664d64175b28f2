namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{

  /// <summary>
  /// Property types that had all TM objects .
  /// </summary>
  public enum TMPropertyEnum
  {
    /// <summary>
    /// Id property .
    /// </summary>
    Id,
    /// <summary>
    /// Name property .
    /// </summary>
    Name,
    /// <summary>
    /// Visible property .
    /// </summary>
    Visible,
    /// <summary>
    /// Speed property .
    /// </summary>
    Speed
  }
}
