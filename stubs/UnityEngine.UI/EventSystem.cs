// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI package). The stand-in UI has
// no screen layout: the start's commands act on widgets by path, so the pointer (the start's
// mouse position) never lies over a UI object and falls through to the world.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        /// <summary>The first enabled event system, or null when the scenes have none.</summary>
        public static EventSystem current => _systems.Count > 0 ? _systems[0] : null;

        private void OnEnable() => _systems.Add(this);
        private void OnDisable() => _systems.Remove(this);

        public bool IsPointerOverGameObject() => false;
    }
}
