/*
 * Exposes a read-only Vector3 position that is replaced through ChangePosition rather than a
 * setter.
 */
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseElements
{
  public interface IPositionProperty
  {
    Vector3 Position { get; }

    void ChangePosition(Vector3 position);
  }
}
