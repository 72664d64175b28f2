using System;
using System.Linq;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.PI.TM.Core;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using Dalvovo.Application.PI.TM.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Services.GUI.Mvc;
using Rewired;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VContainer;
using Xunit;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    /// <summary>
    /// The PI station opened on the exercise editor of a new exercise, driven as a person drives
    /// it: the cursor over map points, the editor's Rewired actions (43 add, 44 select, 45 zoom)
    /// and the buttons, lists, inputs and toggles of its canvases.
    /// </summary>
    public sealed class ExerciseEditor : IDisposable
    {
        public readonly World World = new World();
        public IObjectResolver Scope { get; private set; }

        public ExerciseEditor()
        {
            World.BehindLicence();
            World.Boot();
            OpenTrainingManager();
            Press(Find<TMNewLoadScreenView>().transform, "New");
            Next();
        }

        public void OpenTrainingManager()
        {
            Assert.True(World.Until(() => Find<PIStartScreenView>() != null));
            Press(Find<PIStartScreenView>().transform, "TrainingManager");
            Assert.True(World.Until(() => Find<TMNewLoadScreenView>() != null));
        }

        /// <summary>From the setup screen into the editor, once its scope is ready.</summary>
        public void Next()
        {
            Press(Find<NavigationView>().transform, "Bar/Next");
            var scope = Find<TrainingManagerEditorLifetimeScope>();
            Assert.True(World.Until(() => scope.Container.Resolve<ITrainingManagerEditorOrchestrator>().IsReady));
            Scope = scope.Container;
        }

        /// <summary>The saved exercise file picked in the training manager's open dialog.</summary>
        public void Load(string file)
        {
            StandaloneFileBrowser.Answer(file);
            Press(Find<TMNewLoadScreenView>().transform, "Load");
            Next();
        }

        public void Save(string file)
        {
            StandaloneFileBrowser.Answer(file);
            Press(Screen, "Save");
        }

        /// <summary>The editor's exit button, back to the training manager's first screen.</summary>
        public void Exit()
        {
            Press(Screen, "Exit");
            Assert.True(World.Until(() => !Find<TrainingManagerEditorLifetimeScope>() && Find<TMNewLoadScreenView>() != null));
        }

        /// <summary>Out of the training manager to the PI start screen.</summary>
        public void LeaveTrainingManager()
        {
            Press(Find<NavigationView>().transform, "Bar/Back");
            Assert.True(World.Until(() => Find<PIStartScreenView>() != null));
        }

        public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        public Transform Screen => Find<TMExerciseEditorScreenView>().transform;
        public Transform ElementCanvas => Find<ElementCanvasView>().transform;
        public ExerciseMapModel Map => Scope.Resolve<ExerciseMapModel>();
        public ExerciseMapController MapController => Scope.Resolve<ExerciseMapController>();
        public ExerciseConfigurationModel Configuration => Scope.Resolve<ExerciseConfigurationModel>();
        public Camera Camera => Scope.Resolve<ITMCameraService>().Camera;

        public void Frames(int count) => World.Frames(count);

        /// <summary>A button clicked, then a frame, as the start's click command is.</summary>
        public void Press(Transform root, string path)
        {
            var target = root.Find(path);
            Assert.True(target != null && target.gameObject.activeInHierarchy, $"{path} is not shown");
            target.GetComponent<Button>().onClick.Invoke();
            Frames(1);
        }

        public bool Shown(Transform root, string path)
        {
            var target = root.Find(path);
            return target != null && target.gameObject.activeInHierarchy;
        }

        /// <summary>The cursor over a point of the map, through the map camera looking down.</summary>
        public void Point(Vector3 world)
        {
            var camera = Camera;
            var position = camera.transform.position;
            float size = camera.orthographicSize;
            SimulatedInput.MoveMouse(960f + (world.x - position.x) / (size * 16f / 9f) * 960f, 540f + (world.z - position.z) / size * 540f);
        }

        public void Click(Vector3 world)
        {
            Point(world);
            SimulatedInput.Press(RewiredActions.TrainingManager.SelectElement, 0.1f);
            Frames(8);
        }

        public void RightClick(Vector3 world)
        {
            Point(world);
            SimulatedInput.Press(RewiredActions.TrainingManager.AddElement, 0.1f);
            Frames(8);
        }

        /// <summary>Held on from, moved to to once the press counts as a drag, released there.</summary>
        public void Drag(Vector3 from, Vector3 to)
        {
            Point(from);
            SimulatedInput.Press(RewiredActions.TrainingManager.SelectElement, 0.6f);
            Frames(15);
            Point(to);
            Frames(25);
        }

        public void Zoom(float scroll)
        {
            SimulatedInput.SetAxis(RewiredActions.TrainingManager.Zoom, scroll);
            Frames(1);
            SimulatedInput.SetAxis(RewiredActions.TrainingManager.Zoom, 0f);
            Frames(1);
        }

        /// <summary>Right click, the kind in the element panel and, for a kind with several
        /// prefabs, the prefab in the second panel.</summary>
        public ElementWidgetView Create(LocalElements kind, Vector3 at, string prefab = null)
        {
            var before = Widgets.Select(w => w.IdElement).ToList();
            RightClick(at);
            Press(ElementCanvas, "ElementPanel/List/" + kind);
            if (prefab != null)
                Press(ElementCanvas, "SecondaryPanel/List/" + prefab);
            return Widgets.Single(w => !before.Contains(w.IdElement));
        }

        /// <summary>A route of nodes: the route at the first point, the edition started from its
        /// node, a click for each further point and a right click to finish.</summary>
        public RouteWidgetView CreateRoute(params Vector3[] points)
        {
            var route = (RouteWidgetView)Create(LocalElements.Route, points[0]);
            Click(points[0]);
            Submenu(Nodes(route.IdElement)[0], "Route");
            foreach (var point in points.Skip(1))
                Click(point);
            RightClick(points[^1]);
            return route;
        }

        /// <summary>The element widgets on the map (route nodes apart).</summary>
        public ElementWidgetView[] Widgets
            => Object.FindObjectsOfType<ElementWidgetView>().Where(w => !(w is RouteNodeWidgetView)).ToArray();

        public ElementWidgetView Widget(short id) => Widgets.Single(w => w.IdElement == id);

        public RouteNodeWidgetView[] Nodes(short route)
            => Object.FindObjectsOfType<RouteNodeWidgetView>().Where(n => n.IdElement == route).OrderBy(n => n.idRouteNode).ToArray();

        public void Submenu(ElementWidgetView widget, string button) => Press(widget.transform, "Canvas/Submenu/" + button);

        /// <summary>The configuration container of an element, found by the id its panel shows.</summary>
        public Transform Container(short id)
            => Object.FindObjectsOfType<ElementContainerView>().Select(c => c.transform)
                .Single(c => Text(c.Find("Container").GetChild(0), "Id") == id.ToString());

        public Transform Properties(short id) => Container(id).Find("Container").GetChild(0);
        public Transform Events(short id) => Container(id).Find("Container/EventContainer(Clone)");

        public Transform Event(short id, string name)
            => Events(id).Find("Events").Cast<Transform>().Single(e => Text(e, "Name") == name.ToUpper());

        public Transform[] Actions(short id, string eventName) => Event(id, eventName).Find("Actions").Cast<Transform>().ToArray();

        public static string Text(Transform root, string path) => root.Find(path).GetComponent<TMP_Text>().text;

        public void AddEvent(short id, string eventName)
        {
            Press(Events(id), "AddEvent/Drop");
            Press(Events(id), "AddEvent/List/" + eventName);
        }

        public void AddAction(short id, string eventName, string category, string action)
        {
            var list = Event(id, eventName).Find("AddAction");
            Press(list, "Drop");
            Press(list, "List/" + category);
            Press(list, $"List/{category}/Items/{action}");
        }

        public void Rename(short id, string name) => Type(Properties(id).Find("Name"), name);

        /// <summary>Text typed into an input field and Enter pressed, as the start's type command does.</summary>
        public void Type(Transform field, string text)
        {
            var input = field.GetComponent<TMP_InputField>();
            input.text = text;
            input.onSubmit.Invoke(text);
            input.onEndEdit.Invoke(text);
            Frames(1);
        }

        /// <summary>The node panels of a route, in node order.</summary>
        public Transform[] NodePanels(short route) => Properties(route).Cast<Transform>()
            .Where(t => t.GetComponent<RouteNodePropertiesView>() != null).OrderBy(t => Text(t, "Id")).ToArray();

        public void Select(Transform dropdown, int option)
        {
            dropdown.GetComponent<TMP_Dropdown>().value = option;
            Frames(1);
        }

        public void Dispose() => World.Dispose();
    }
}
