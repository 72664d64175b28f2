using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
  /// <summary>
  /// Serializable so it can be filled in the Unity inspector. Each entry ties one LocalElements
  /// kind to its widget, sprites, scale limits and prefabs.
  /// </summary>
  [System.Serializable]
  public struct MapElementData
  {
    /// <summary>
    /// Element widget.
    /// </summary>
    public ElementWidgetView elementWidget;
    /// <summary>
    /// element type.
    /// </summary>
    public Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration.LocalElements element;

    /// <summary>
    /// Element minimun scale.
    /// </summary>
    public Vector3 minScale;
    /// <summary>
    /// Element maxim scale.
    /// </summary>
    public Vector3 maxScale;

    /// <summary>
    /// Element sprite.
    /// </summary>
    public Sprite sprite;
    /// <summary>
    /// Element sprite hover.
    /// </summary>
    public Sprite spriteHover;
    /// <summary>
    /// Element prefabs .
    /// </summary>
    public GameObject[] prefabs;
  }
}
