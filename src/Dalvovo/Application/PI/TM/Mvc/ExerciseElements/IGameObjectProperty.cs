/*
 * Exposes a prefab GameObject as read-only; ChangePrefab is the declared way to replace it.
 */
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseElements
{
  public interface IGameObjectProperty
  {
    GameObject Prefab { get; }

    void ChangePrefab(GameObject prefab);
  }
}
