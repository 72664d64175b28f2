using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    /// <summary>
    /// The kinds of element the map offers, each with its widget, sprites, scales and prefabs, and
    /// the widget of a route's nodes, which take the Route entry's sprites and scales.
    /// </summary>
    [CreateAssetMenu(fileName = "MapElementWidgetConfig", menuName = "Scriptable Objects/MapElementWidgetConfig")]
    public class MapElementWidgetConfig : ScriptableObject
    {
        public SerializableDictionary<LocalElements, MapElementData> elementsDictionary;
        public RouteNodeWidgetView routeNodeWidget;
    }
}
