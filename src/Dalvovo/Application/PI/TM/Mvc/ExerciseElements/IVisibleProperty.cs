/*
 * Exposes a read-only visibility flag that is changed through ToggleVisibility with a bool
 * argument.
 */
namespace Dalvovo.Application.PI.TM.Mvc.ExerciseElements
{
  public interface IVisibleProperty
  {
    bool Visible { get; }

    void ToggleVisibility(bool visible);
  }
}
