/*
 * Exposes a read-only Vector3 scale that is replaced through ChangeScale rather than a setter.
 */
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseElements
{
  public interface IScaleProperty
  {
    Vector3 Scale { get; }

    void ChangeScale(Vector3 scale);
  }
}
