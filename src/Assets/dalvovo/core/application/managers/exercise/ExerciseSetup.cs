using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.PI.TM.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Mvc.ExerciseElements;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using Dalvovo.Application.PS.Services;
using UnityEngine;

namespace Assets.dalvovo.core.application.managers.exercise
{
    /// <summary>
    /// An exercise of the training manager as it is saved to and loaded from a .tm file: the
    /// initial configuration chosen on the setup screen and the elements placed in the editor.
    /// A new setup has both parts created and no elements.
    /// </summary>
    [Serializable]
    public class ExerciseSetup
    {
        public ExerciseInitialConfig exerciseInitialConfig;
        public ExerciseElements exerciseElements = new ExerciseElements();

        /// <summary>
        /// Replaces the saved elements with the editor's: each configured element with the
        /// transform of its map widget (same id), its name and visibility, a route's nodes, and
        /// its events with their actions in order.
        /// </summary>
        public void ElementsToExerciseSetup(Dictionary<short, ExerciseElement> elements,
            Dictionary<short, WidgetInfo> transforms)
        {
            exerciseElements.elementsList = elements
                .Select(element => ToElementStruct(element.Key, element.Value, transforms[element.Key]))
                .ToList();
        }

        private static ExerciseElementStruct ToElementStruct(short id, ExerciseElement element, WidgetInfo widget)
        {
            return new ExerciseElementStruct
            {
                id = id,
                elementType = element.ElementType,
                prefabIndex = element.PrefabIndex,
                properties = new ExercisePropertiesStruct
                {
                    mainProperties = MainProperties(element.ElementProperty),
                    secondaryProperties = RouteNodes(element.ElementProperty, widget)
                },
                transform = new ExerciseTransformStruct
                {
                    position = widget.position,
                    rotation = widget.rotation.eulerAngles,
                    scale = widget.scale
                },
                events = element.Events.Select(elementEvent => new ExerciseEventStruct
                {
                    eventType = elementEvent.Key,
                    actions = elementEvent.Value.Actions.Select(action => new ExerciseActionStruct
                    {
                        actionType = action.ActionType,
                        values = action.Values
                    }).ToList()
                }).ToList()
            };
        }

        /// <summary>
        /// Values are kept as text, as the property panels read them back ("True"/"False" for
        /// visibility).
        /// </summary>
        private static List<IndividualProperty> MainProperties(ElementProperty property)
        {
            var properties = new List<IndividualProperty>();
            if (property is INameProperty name)
                properties.Add(new IndividualProperty { propertyType = TMPropertyEnum.Name, value = name.Name });
            if (property is IVisibleProperty visible)
                properties.Add(new IndividualProperty { propertyType = TMPropertyEnum.Visible, value = visible.Visible.ToString() });
            return properties;
        }

        /// <summary>
        /// One entry per node of a route, in route order: the position of its widget and its
        /// speed when one was typed. Other kinds have none.
        /// </summary>
        private static List<ExerciseSecondaryPropertyStruct> RouteNodes(ElementProperty property, WidgetInfo widget)
        {
            var nodes = new List<ExerciseSecondaryPropertyStruct>();
            if (property is not RouteProperty route)
                return nodes;

            for (short i = 0; i < route.Nodes.Count; i++)
            {
                var speed = route.Nodes[i].Speed;
                nodes.Add(new ExerciseSecondaryPropertyStruct
                {
                    position = widget.GetNodePosition(i),
                    properties = speed == null
                        ? new List<IndividualProperty>()
                        : new List<IndividualProperty> { new IndividualProperty { propertyType = TMPropertyEnum.Speed, value = speed } }
                });
            }
            return nodes;
        }

        /// <summary>
        /// A value: the setup screen fills itself from a copy, so its own changes on the way (a
        /// weather resetting the intensity) do not alter the values it is filling in.
        /// </summary>
        [Serializable]
        public struct ExerciseInitialConfig
        {
            public string exerciseName;
            public string scenery;
            public DayPhaseType dayTime;
            public WeatherType weather;
            public WeatherIntensityType weatherIntensity;
        }

        [Serializable]
        public class ExerciseElements
        {
            public List<ExerciseElementStruct> elementsList = new List<ExerciseElementStruct>();
        }

        [Serializable]
        public struct ExerciseElementStruct
        {
            public short id;
            public LocalElements elementType;
            public int prefabIndex;
            public ExercisePropertiesStruct properties;
            public ExerciseTransformStruct transform;
            public List<ExerciseEventStruct> events;
        }

        /// <summary>
        /// The element's own properties, and one entry per route node, in route order.
        /// </summary>
        [Serializable]
        public struct ExercisePropertiesStruct
        {
            public List<IndividualProperty> mainProperties;
            public List<ExerciseSecondaryPropertyStruct> secondaryProperties;
        }

        [Serializable]
        public struct ExerciseSecondaryPropertyStruct
        {
            public Vector3 position;
            public List<IndividualProperty> properties;
        }

        /// <summary>
        /// The rotation is kept as Euler angles in degrees.
        /// </summary>
        [Serializable]
        public struct ExerciseTransformStruct
        {
            public Vector3 position;
            public Vector3 rotation;
            public Vector3 scale;
        }

        [Serializable]
        public struct IndividualProperty
        {
            public TMPropertyEnum propertyType;
            public string value;
        }

        [Serializable]
        public struct ExerciseEventStruct
        {
            public TMEventsEnum eventType;
            public List<ExerciseActionStruct> actions;
        }

        [Serializable]
        public struct ExerciseActionStruct
        {
            public TMActionEnum actionType;
            public string[] values;
        }
    }
}
