namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{

  /// <summary>
  /// Enums for differents types of events as a trigger for a action.
  /// </summary>

  public enum TMEventsEnum
  {
    /// <summary>
    /// Trigger event when the element is start or teleport.
    /// </summary>
    Start,
    /// <summary>
    /// Trigger event when the element finish a route or is end with.
    /// </summary>
    End,
    /// <summary>
    /// Trigger event when the element is collision with other element is stay.
    /// </summary>
    Collider,
    /// <summary>
    /// Trigger event when the element enter from a zone.
    /// </summary>
    Enter,
    /// <summary>
    /// Trigger event when the element is stay at one zone.
    /// </summary>
    Stay,
    /// <summary>
    /// Trigger event when the element move outside one zone.
    /// </summary>
    Leave
  }
}
