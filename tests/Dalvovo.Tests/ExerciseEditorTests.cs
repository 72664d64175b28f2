/*
 * Drives the training manager's exercise editor the way a user would, through the ExerciseEditor
 * helper's clicks, drags, wheel and panel buttons. For each job J1 to J17 it checks the widgets on
 * the map, the map model's widget info and the configuration model's elements, including a save
 * and load round trip. The last three tests call ExerciseConfigurationModel directly on two
 * elements created with ids 7 and 8 and record, as text, the SignalHub signals it sends. Element
 * ids follow creation order from 0, so the tests name elements by those ids, and a deleted id is
 * not given out again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.dalvovo.core.application.managers.exercise;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Mvc.ExerciseElements;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using Dalvovo.Application.Services;
using Dalvovo.Utils;
using Newtonsoft.Json;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VContainer;
using Xunit;
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    /// <summary>
    /// The exercise editor, one test per job of its map and element configuration, through the
    /// editor scope opened from the training manager, then the configuration model's rules.
    /// </summary>
    public class ExerciseEditorTests
    {
        /// <summary>
        /// Three points on the y = 0 ground plane, each 10 units from the origin, along +x, -x and
        /// +z.
        /// </summary>
        private static readonly Vector3 A = new Vector3(10, 0, 0), B = new Vector3(-10, 0, 0), C = new Vector3(0, 0, 10);

        /// <summary>
        /// Positions match within 0.01 world units of distance; the message shows both vectors.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} != {actual}");

        private static void Near(IEnumerable<Vector3> expected, IEnumerable<Vector3> actual)
        {
            // Counts are checked first because Zip stops at the shorter sequence and would hide a
            // missing or extra point.
            Assert.Equal(expected.Count(), actual.Count());
            foreach (var (e, a) in expected.Zip(actual)) Near(e, a);
        }

        /// <summary>
        /// A widget counts as selected when its submenu object is itself active, whatever its
        /// parents are.
        /// </summary>
        private static bool Open(ElementWidgetView widget) => widget.transform.Find("Canvas/Submenu").gameObject.activeSelf;

        private static Transform Gizmo(ElementWidgetView widget, string name) => widget.transform.Find("Interactables/" + name);

        /// <summary>The world centre of a gizmo's third box, the handle that drives both axes.</summary>
        private static Vector3 CentreHandle(Transform gizmo)
        {
            // Picks the third BoxCollider in component order; y is dropped so the point lies on
            // the map plane, where Point maps only x and z to the screen.
            var box = gizmo.GetComponents<BoxCollider>()[2];
            return Vector3.ProjectOnPlane(gizmo.TransformPoint(box.center), Vector3.up);
        }

        [Fact]
        public void J1_TheMapFollowsTheTrainingManagersActionsAndStopsWithTheEditor()
        {
            using var editor = new ExerciseEditor();
            // The element panel starts hidden; a right click opens it and a left click elsewhere
            // closes it.
            var panel = editor.ElementCanvas.Find("ElementPanel").gameObject;
            Assert.False(panel.activeSelf);

            editor.RightClick(A);
            Assert.True(panel.activeSelf);
            editor.Click(B);
            Assert.False(panel.activeSelf);

            editor.Exit();
            // With the editor closed, its add, select and zoom actions are injected and run for 30
            // frames; the map must not react with an exception or an error.
            SimulatedInput.Press(RewiredActions.TrainingManager.AddElement, 0.1f);
            SimulatedInput.Press(RewiredActions.TrainingManager.SelectElement, 0.4f);
            SimulatedInput.SetAxis(RewiredActions.TrainingManager.Zoom, 1f);
            editor.Frames(30);
            Assert.False(editor.World.Logged(LogType.Exception, ""));
            Assert.False(editor.World.Logged(LogType.Error, ""));
        }

        [Fact]
        public void J2_DraggingTheMapPansTheCameraAndTheWheelZoomsTheCameraAndTheWidgets()
        {
            using var editor = new ExerciseEditor();
            var widget = editor.Create(LocalElements.SpawnPoints, A);
            // A click on empty ground deselects the new spawn point so the drag below pans the
            // map.
            editor.Click(C);
            var start = editor.Camera.transform.position;

            editor.Drag(B, C);
            // The map follows the cursor, so the camera moves opposite the drag: B to C is a drag
            // of (10, 0, 10) and the camera shifts by B - C = (-10, 0, -10).
            Near(start + (B - C), editor.Camera.transform.position);

            var interactables = widget.transform.Find("Interactables");
            float size = editor.Camera.orthographicSize, scale = interactables.localScale.x;
            // One wheel step narrows the orthographic size by 10, and the widget's handles shrink
            // with it.
            editor.Zoom(1f);
            Assert.Equal(size - 10f, editor.Camera.orthographicSize, 3);
            Assert.True(interactables.localScale.x < scale);
            // Thirty steps outward would add 300, but the size stops at 200, where the widget
            // handles are scaled 10 on each axis.
            editor.Zoom(-30f);
            Assert.Equal(200f, editor.Camera.orthographicSize, 3);
            Near(new Vector3(10, 10, 10), interactables.localScale);
        }

        [Fact]
        public void J3_ARightClickOpensTheElementPanelWithEveryKindAndAClickElsewhereClosesIt()
        {
            using var editor = new ExerciseEditor();

            editor.RightClick(A);

            var list = editor.ElementCanvas.Find("ElementPanel/List");
            Assert.True(list.gameObject.activeInHierarchy);
            // The four kinds in this order, read from each button's label; the second panel is not
            // shown yet.
            Assert.Equal(new[] { "SpawnPoints", "Trigger", "Route", "Object" }, list.Cast<Transform>().Select(b => ExerciseEditor.Text(b, "Label")));
            Assert.False(editor.Shown(editor.ElementCanvas, "SecondaryPanel"));

            editor.Click(B);
            Assert.False(editor.Shown(editor.ElementCanvas, "ElementPanel"));
        }

        [Fact]
        public void J4_AKindFromThePanelIsPlacedWhereTheMapWasClickedAndGetsItsConfiguration()
        {
            using var editor = new ExerciseEditor();

            var spawn = editor.Create(LocalElements.SpawnPoints, A);
            editor.RightClick(B);
            // Object has two prefabs, so choosing it opens the second panel, where Barrier is
            // index 1.
            editor.Press(editor.ElementCanvas, "ElementPanel/List/Object");
            Assert.Equal(new[] { "Cone", "Barrier" }, editor.ElementCanvas.Find("SecondaryPanel/List").Cast<Transform>().Select(b => b.name));
            editor.Press(editor.ElementCanvas, "SecondaryPanel/List/Barrier");
            // The barrier takes id 1, the spawn point having taken 0.
            var barrier = (ObjectWidgetView)editor.Widget(1);

            // Picking the prefab closes both panels.
            Assert.False(editor.Shown(editor.ElementCanvas, "ElementPanel") || editor.Shown(editor.ElementCanvas, "SecondaryPanel"));
            Assert.Equal(((short)0, LocalElements.SpawnPoints), (spawn.IdElement, spawn.CurrentElement));
            Near(A, spawn.transform.position);
            // The barrier's position is read from its WidgetInfo, the record it shares with the
            // map model.
            Near(B, barrier.WidgetInfo.position);
            // The chosen prefab is instantiated as the first child of Spawn.
            Assert.Equal("Barrier(Clone)", barrier.transform.Find("Spawn").GetChild(0).name);
            var elements = editor.Configuration.Elements;
            Assert.IsType<SpawnPointElement>(elements[0]);
            Assert.Equal((LocalElements.Object, 1), (elements[1].ElementType, elements[1].PrefabIndex));
            // A new object is named from its kind and id, Object_1, and starts visible.
            Assert.Equal(("Object_1", true), (((ObjectProperty)elements[1].ElementProperty).Name, ((ObjectProperty)elements[1].ElementProperty).Visible));
            // Its configuration container stays hidden until the widget is selected.
            Assert.False(editor.Container(1).Find("Container").gameObject.activeSelf);
            // The widget and the map model hold the same WidgetInfo object, not copies.
            Assert.Same(editor.Map.WidgetsInfo[1], barrier.WidgetInfo);
        }

        [Fact]
        public void J5_AClickOnAWidgetSelectsItAndShowsOnlyItsConfiguration()
        {
            using var editor = new ExerciseEditor();
            var spawn = editor.Create(LocalElements.SpawnPoints, A);
            var trigger = editor.Create(LocalElements.Trigger, B);

            // Selecting the spawn point opens only its submenu and shows only container 0.
            editor.Click(A);
            Assert.True(Open(spawn));
            Assert.False(Open(trigger));
            Assert.True(editor.Container(0).Find("Container").gameObject.activeSelf);
            Assert.False(editor.Container(1).Find("Container").gameObject.activeSelf);

            // Selecting the trigger moves both over to element 1.
            editor.Click(B);
            Assert.False(Open(spawn));
            Assert.True(Open(trigger));
            Assert.False(editor.Container(0).Find("Container").gameObject.activeSelf);
            Assert.True(editor.Container(1).Find("Container").gameObject.activeSelf);
        }

        [Fact]
        public void J6_AClickOnTheEmptyMapDeselects()
        {
            using var editor = new ExerciseEditor();
            var spawn = editor.Create(LocalElements.SpawnPoints, A);
            editor.Click(A);

            // A click on empty ground closes the submenu and hides the configuration.
            editor.Click(C);

            Assert.False(Open(spawn));
            Assert.False(editor.Container(0).Find("Container").gameObject.activeSelf);
        }

        [Fact]
        public void J7_TheGizmosMoveRotateAndScaleAWidget()
        {
            using var editor = new ExerciseEditor();
            var barrier = (ObjectWidgetView)editor.Create(LocalElements.Object, A, "Barrier");
            var instance = barrier.transform.Find("Spawn").GetChild(0);
            editor.Click(A);

            // Move shows the move gizmo; dragging its centre handle moves both axes together.
            editor.Submenu(barrier, "Move");
            var handle = CentreHandle(Gizmo(barrier, "MoveGizmo"));
            editor.Drag(handle, handle + new Vector3(5, 0, -3));
            // A drag of (5, 0, -3) moves the widget by exactly that; the WidgetInfo and the
            // transform agree, and the widget stays selected.
            Near(A + new Vector3(5, 0, -3), barrier.WidgetInfo.position);
            Near(barrier.WidgetInfo.position, barrier.transform.position);
            Assert.True(Open(barrier));

            editor.Submenu(barrier, "Scale");
            handle = CentreHandle(Gizmo(barrier, "ScaleGizmo"));
            // Dragging the scale centre handle by 1 on x and z leaves a scale of 2 on every axis,
            // in the record and on the prefab instance.
            editor.Drag(handle, handle + new Vector3(1, 0, 1));
            Near(new Vector3(2, 2, 2), barrier.WidgetInfo.scale);
            Near(new Vector3(2, 2, 2), instance.localScale);

            editor.Submenu(barrier, "Rotate");
            var centre = barrier.WidgetInfo.position;
            // A drag from 3 units along +x of the centre to 3 units along +z is a quarter turn,
            // read back as a yaw of 270 degrees on the record and on Spawn.
            editor.Drag(centre + new Vector3(3, 0, 0), centre + new Vector3(0, 0, 3));
            Assert.Equal(270f, barrier.WidgetInfo.rotation.eulerAngles.y, 2);
            Assert.Equal(270f, barrier.transform.Find("Spawn").localEulerAngles.y, 2);

            // Deselecting hides the gizmo and turns the widget's own collider back on.
            editor.Click(C);
            Assert.False(Gizmo(barrier, "RotationGizmo").gameObject.activeSelf);
            Assert.True(barrier.transform.Find("Interactables").GetComponent<BoxCollider>().enabled);
            // The barrier is the only element, so its record is WidgetsInfo[0].
            Assert.Same(barrier.WidgetInfo, editor.Map.WidgetsInfo[0]);
        }

        [Fact]
        public void J8_DeletingAnElementRemovesItsWidgetConfigurationAndEveryNodeOfARoute()
        {
            using var editor = new ExerciseEditor();
            var spawn = editor.Create(LocalElements.SpawnPoints, A);
            // A three-node route with id 1, after the spawn point's 0.
            var route = editor.CreateRoute(B, B + new Vector3(0, 0, 10), B + new Vector3(10, 0, 10));
            editor.Click(A);

            editor.Submenu(spawn, "Delete");
            // Clicking the route's second node selects the route, and its Delete takes every node
            // with it.
            editor.Click(B + new Vector3(0, 0, 10));
            editor.Submenu(route, "Delete");
            editor.Frames(1);

            // Nothing of either element is left: no widgets, nodes, configuration entries, widget
            // records or containers.
            Assert.Empty(editor.Widgets);
            Assert.Empty(Object.FindObjectsOfType<RouteNodeWidgetView>());
            Assert.Empty(editor.Configuration.Elements);
            Assert.Empty(editor.Map.WidgetsInfo);
            Assert.Empty(Object.FindObjectsOfType<ElementContainerView>());

            // The editor still works after being emptied: a new trigger can be created and
            // selected without an exception.
            editor.Create(LocalElements.Trigger, C);
            editor.Click(C);
            Assert.False(editor.World.Logged(LogType.Exception, ""));
        }

        [Fact]
        public void J9_ARouteIsBuiltNodeByNodeAndItsNodesRenumberOnInsertAndDelete()
        {
            using var editor = new ExerciseEditor();
            var points = new[] { A, A + new Vector3(0, 0, 10), A + new Vector3(10, 0, 10) };
            var route = editor.CreateRoute(points);
            short id = route.IdElement;

            // Nodes are sorted by idRouteNode, numbered 0 to 2 in click order, and each stands at
            // its clicked point; the model and the map record agree.
            Near(points, editor.Nodes(id).Select(n => n.WidgetPosition));
            Assert.Equal(new short[] { 0, 1, 2 }, editor.Nodes(id).Select(n => n.idRouteNode));
            Assert.Equal(3, ((RouteProperty)editor.Configuration.Elements[id].ElementProperty).Nodes.Count);
            Near(points, Enumerable.Range(0, 3).Select(i => editor.Map.WidgetsInfo[id].GetNodePosition((short)i)));

            var middle = A + new Vector3(0, 0, 5);
            // Inserting at index 1 puts the middle point between the first two nodes and renumbers
            // the rest: old 0 stays 0, old 1 becomes 2, old 2 becomes 3.
            editor.MapController.CreateMiddleNode(id, middle, 1);
            editor.Frames(1);
            Near(new[] { points[0], middle, points[1], points[2] }, editor.Nodes(id).Select(n => n.WidgetPosition));
            Assert.Equal(new short[] { 0, 1, 2, 3 }, editor.Nodes(id).Select(n => n.idRouteNode));
            Assert.Equal(4, ((RouteProperty)editor.Configuration.Elements[id].ElementProperty).Nodes.Count);
            var panels = editor.Properties(id).Cast<Transform>().Where(t => t.GetComponent<RouteNodePropertiesView>() != null);
            // Node panels carry their id as text; sorting as text is enough while the ids are
            // single digits.
            Assert.Equal(new[] { "0", "1", "2", "3" }, panels.Select(p => ExerciseEditor.Text(p, "Id")).OrderBy(t => t));

            editor.Click(points[1]);
            // Clicking the old second point selects what is now node 2, and only that node's panel
            // is active.
            var panel = editor.Properties(id).Cast<Transform>().Single(t => t.GetComponent<RouteNodePropertiesView>() != null && t.gameObject.activeSelf);
            Assert.Equal("2", ExerciseEditor.Text(panel, "Id"));
            // Deleting node 2 removes that point; the node after it moves down to 2 in the
            // widgets, the map record and the model alike.
            editor.Submenu(editor.Nodes(id)[2], "Delete");
            editor.Frames(1);
            Near(new[] { points[0], middle, points[2] }, editor.Nodes(id).Select(n => n.WidgetPosition));
            Assert.Equal(new short[] { 0, 1, 2 }, editor.Nodes(id).Select(n => n.idRouteNode));
            // Map record positions 1 and 2 now hold the middle point and the last point.
            Near(new[] { middle, points[2] }, new[] { 1, 2 }.Select(i => editor.Map.WidgetsInfo[id].GetNodePosition((short)i)));
            Assert.Equal(3, ((RouteProperty)editor.Configuration.Elements[id].ElementProperty).Nodes.Count);
            panels = editor.Properties(id).Cast<Transform>().Where(t => t.GetComponent<RouteNodePropertiesView>() != null);
            Assert.Equal(new[] { "0", "1", "2" }, panels.Select(p => ExerciseEditor.Text(p, "Id")).OrderBy(t => t));

            editor.Zoom(-30f);
            // At the widest zoom, route node handles are scaled 10, as widget handles are.
            Assert.All(editor.Nodes(id), node => Near(new Vector3(10, 10, 10), node.transform.Find("Interactables").localScale));

            // While the route is edited, a click on another widget adds no node, and a click held
            // past the drag time without moving adds one.
            editor.Create(LocalElements.SpawnPoints, C);
            editor.Click(points[2]);
            // Starting the edition from the last node appends new points after it.
            editor.Submenu(editor.Nodes(id)[2], "Route");
            editor.Click(C);
            var end = points[2] + new Vector3(10, 0, 0);
            editor.Point(end);
            SimulatedInput.Press(RewiredActions.TrainingManager.SelectElement, 0.4f);
            editor.Frames(30);
            editor.RightClick(end);
            // Exactly one node was added, at end, after the three kept ones.
            Near(new[] { points[0], middle, points[2], end }, editor.Nodes(id).Select(n => n.WidgetPosition));
        }

        [Fact]
        public void J10_TheNameAndVisibilityFieldsChangeTheElement()
        {
            using var editor = new ExerciseEditor();
            editor.Create(LocalElements.Trigger, A);
            editor.Click(A);
            var property = (TriggerProperty)editor.Configuration.Elements[0].ElementProperty;
            // A new trigger is named Trigger_0 from its kind and id.
            Assert.Equal("Trigger_0", editor.Properties(0).Find("Name").GetComponent<TMP_InputField>().text);

            editor.Rename(0, "Cruce");
            // The toggle is set directly; the property object captured above sees both the rename
            // and the visibility change.
            editor.Properties(0).Find("Visible").GetComponent<Toggle>().isOn = false;

            Assert.Equal(("Cruce", false), (property.Name, property.Visible));
        }

        [Fact]
        public void J11_EventsAreAddedOnceFromTheKindsListAndRemoved()
        {
            using var editor = new ExerciseEditor();
            editor.Create(LocalElements.Trigger, A);
            editor.Click(A);
            // A trigger offers Enter, Stay and Leave.
            Assert.Equal(new[] { "Enter", "Stay", "Leave" }, editor.Events(0).Find("AddEvent/List").Cast<Transform>().Select(t => t.name));

            editor.AddEvent(0, "Enter");
            editor.AddEvent(0, "Leave");
            // Adding Enter a second time is refused, so two events remain, shown upper-case and in
            // the order they were added.
            editor.AddEvent(0, "Enter");

            Assert.Equal(new[] { "ENTER", "LEAVE" }, editor.Events(0).Find("Events").Cast<Transform>().Select(e => ExerciseEditor.Text(e, "Name")));
            Assert.Equal(new[] { TMEventsEnum.Enter, TMEventsEnum.Leave }, editor.Configuration.Elements[0].Events.Keys);

            // Remove drops the event from the panel and from the element's events after a frame.
            editor.Press(editor.Event(0, "Enter"), "Remove");
            editor.Frames(1);
            Assert.Equal(new[] { "LEAVE" }, editor.Events(0).Find("Events").Cast<Transform>().Select(e => ExerciseEditor.Text(e, "Name")));
            Assert.Equal(new[] { TMEventsEnum.Leave }, editor.Configuration.Elements[0].Events.Keys);
        }

        [Fact]
        public void J12_ActionsAreAddedWithTheirValuesMovedAndRemoved()
        {
            using var editor = new ExerciseEditor();
            editor.Create(LocalElements.SpawnPoints, A);
            editor.Click(A);
            editor.AddEvent(0, "Start");
            editor.AddAction(0, "Start", "Enviroment", "Hour");
            editor.AddAction(0, "Start", "Enviroment", "Weather");
            editor.AddAction(0, "Start", "Miscelaneus", "Timer");
            var actions = editor.Configuration.Elements[0].Events[TMEventsEnum.Start].Actions;

            // Each action row is named after its type and its id, which counts up from 0 in add
            // order.
            Assert.Equal(new[] { "Hour_0", "Weather_1", "Timer_2" }, editor.Actions(0, "Start").Select(a => a.name));
            // New rows start at the first values: Sunrise for Hour, Sunny and None for Weather.
            Assert.Equal(new[] { "Sunrise" }, actions[0].Values);
            Assert.Equal(new[] { "Sunny", "None" }, actions[1].Values);
            editor.Select(editor.Actions(0, "Start")[0].Find("DayTime"), 3);
            editor.Select(editor.Actions(0, "Start")[1].Find("Weather"), 2);
            var intensity = editor.Actions(0, "Start")[1].Find("Intensity");
            // Choosing Rain (option 2) refills the intensity list with the three intensities Rain
            // allows.
            Assert.Equal(new[] { "Low", "Moderate", "High" }, intensity.GetComponent<TMP_Dropdown>().options.Select(o => o.text));
            editor.Select(intensity, 2);
            Assert.Equal(new[] { "Night" }, actions[0].Values);
            // DayTime option 3 and intensity option 2 read back as Night and High.
            Assert.Equal(new[] { "Rain", "High" }, actions[1].Values);

            // Up on the second row swaps it with the first; the ids stay with their actions,
            // giving 1, 0, 2.
            editor.Press(editor.Actions(0, "Start")[1], "Up");
            Assert.Equal(new[] { "Weather_1", "Hour_0", "Timer_2" }, editor.Actions(0, "Start").Select(a => a.name));
            Assert.Equal(new short[] { 1, 0, 2 }, actions.Select(a => a.Id));
            // Removing the third row, Timer_2, leaves Weather then Hour in both the panel and the
            // model.
            editor.Press(editor.Actions(0, "Start")[2], "Remove");
            editor.Frames(1);
            Assert.Equal(new[] { "Weather_1", "Hour_0" }, editor.Actions(0, "Start").Select(a => a.name));
            Assert.Equal(new[] { TMActionEnum.Weather, TMActionEnum.Hour }, actions.Select(a => a.ActionType));

            var rows = editor.Actions(0, "Start");
            // The first row can only go down and the last only up.
            Assert.Equal((false, true), (rows[0].Find("Up").GetComponent<Button>().interactable, rows[0].Find("Down").GetComponent<Button>().interactable));
            Assert.Equal((true, false), (rows[1].Find("Up").GetComponent<Button>().interactable, rows[1].Find("Down").GetComponent<Button>().interactable));
        }

        /// <summary>An object moved, rotated, scaled, renamed and hidden; a spawn point with an
        /// event of two actions; a trigger deleted between them; a route of three nodes with speeds
        /// typed on the first and the last.</summary>
        private static void BuildExercise(ExerciseEditor editor)
        {
            // Ids follow creation: barrier 0, trigger 1, spawn point 2; the route made later gets
            // 3.
            var barrier = (ObjectWidgetView)editor.Create(LocalElements.Object, A, "Barrier");
            editor.Create(LocalElements.Trigger, C);
            editor.Create(LocalElements.SpawnPoints, B);
            editor.Click(A);
            editor.Submenu(barrier, "Move");
            var handle = CentreHandle(Gizmo(barrier, "MoveGizmo"));
            // Moves the barrier 5 along x, to A + (5, 0, 0).
            editor.Drag(handle, handle + new Vector3(5, 0, 0));
            editor.Submenu(barrier, "Scale");
            handle = CentreHandle(Gizmo(barrier, "ScaleGizmo"));
            editor.Drag(handle, handle + new Vector3(1, 0, 1));
            editor.Submenu(barrier, "Rotate");
            // The barrier now stands at A + (5, 0, 0), so this drags from 3 units along +x of its
            // centre to 3 along +z, the same quarter turn as in J7.
            editor.Drag(A + new Vector3(8, 0, 0), A + new Vector3(5, 0, 3));
            editor.Rename(0, "Valla");
            editor.Properties(0).Find("Visible").GetComponent<Toggle>().isOn = false;
            editor.Click(C);
            // Two clicks on C leave the trigger selected, so its Delete button is shown.
            editor.Click(C);
            editor.Submenu(editor.Widget(1), "Delete");
            editor.Click(B);
            editor.AddEvent(2, "Start");
            editor.AddAction(2, "Start", "Enviroment", "Hour");
            editor.AddAction(2, "Start", "Enviroment", "Weather");
            editor.Select(editor.Actions(2, "Start")[0].Find("DayTime"), 3);
            editor.Select(editor.Actions(2, "Start")[1].Find("Weather"), 2);
            // Night, Rain and Moderate (option 1); then Weather is moved above Hour.
            editor.Select(editor.Actions(2, "Start")[1].Find("Intensity"), 1);
            editor.Press(editor.Actions(2, "Start")[1], "Up");
            // A click on empty ground deselects before the route is built at C, where the deleted
            // trigger stood.
            editor.Click(C + new Vector3(0, 0, 20));
            editor.CreateRoute(C, C + new Vector3(0, 0, 10), C + new Vector3(10, 0, 10));
            editor.Click(C);
            // Speeds are typed on the first and last node panels of route 3 after selecting each
            // node; the middle node's stays empty.
            editor.Type(editor.NodePanels(3)[0].Find("Speed"), "30");
            editor.Click(C + new Vector3(10, 0, 10));
            editor.Type(editor.NodePanels(3)[2].Find("Speed"), "50");
        }

        [Fact]
        public void J13_ASavedExerciseLoadsBackAsItWasSaved()
        {
            using var editor = new ExerciseEditor();
            BuildExercise(editor);
            var file = Path.Combine(editor.World.DataPath, "Cruce.tm");
            editor.Save(file);
            var saved = JsonUtils.LoadFromFile<ExerciseSetup>(file);
            // The file keeps the elements in the order 0, 3, 2, so later comparisons sort by id.
            Assert.Equal(new short[] { 0, 3, 2 }, saved.exerciseElements.elementsList.Select(e => e.id));

            editor.Exit();
            editor.LeaveTrainingManager();
            editor.OpenTrainingManager();
            // Leaving and reopening the training manager clears the editor before the file is
            // loaded.
            editor.Load(file);

            // The loaded elements keep the saved ids 0, 2 and 3; the deleted 1 does not come back.
            Assert.Equal(new short[] { 0, 2, 3 }, editor.Widgets.Select(w => w.IdElement).OrderBy(id => id));
            var barrier = (ObjectWidgetView)editor.Widget(0);
            Near(A + new Vector3(5, 0, 0), barrier.transform.position);
            Near(new Vector3(2, 2, 2), barrier.transform.Find("Spawn").GetChild(0).localScale);
            // The saved rotation.y is compared with the loaded yaw in degrees.
            Assert.Equal(saved.exerciseElements.elementsList[0].transform.rotation.y, barrier.transform.Find("Spawn").localEulerAngles.y, 2);
            Near(new[] { C, C + new Vector3(0, 0, 10), C + new Vector3(10, 0, 10) }, editor.Nodes(3).Select(n => n.WidgetPosition));
            Assert.Equal(new short[] { 0, 1, 2 }, editor.Nodes(3).Select(n => n.idRouteNode));
            // Speeds come back per node, with an empty field where none was typed.
            Assert.Equal(new[] { "30", "", "50" }, editor.NodePanels(3).Select(p => p.Find("Speed").GetComponent<TMP_InputField>().text));
            editor.Click(A + new Vector3(5, 0, 0));
            Assert.Equal(("Valla", false), (editor.Properties(0).Find("Name").GetComponent<TMP_InputField>().text,
                editor.Properties(0).Find("Visible").GetComponent<Toggle>().isOn));
            editor.Click(B);
            var rows = editor.Actions(2, "Start");
            // The rows keep the saved order: Weather first with Rain (2) and Moderate (1), then
            // Hour with Night (3).
            Assert.Equal(new[] { 2, 1 }, new[] { rows[0].Find("Weather"), rows[0].Find("Intensity") }.Select(d => d.GetComponent<TMP_Dropdown>().value));
            Assert.Equal(3, rows[1].Find("DayTime").GetComponent<TMP_Dropdown>().value);

            var again = new ExerciseSetup();
            // The loaded editor's elements are exported again to compare with the file.
            again.ElementsToExerciseSetup(editor.Configuration.Elements, editor.Map.WidgetsInfo);
            // The comparison sorts by id and keeps only x and z of positions and the rounded yaw,
            // so float noise in y or in the rotation does not break the match.
            string Json(IEnumerable<ExerciseElementStruct> elements) => JsonConvert.SerializeObject(elements.OrderBy(e => e.id).Select(e => new
            {
                e.id, e.elementType, e.prefabIndex, e.properties.mainProperties,
                nodes = e.properties.secondaryProperties.Select(n => (n.position.x, n.position.z, n.properties)),
                position = (e.transform.position.x, e.transform.position.z), rotation = Mathf.Round(e.transform.rotation.y),
                scale = (e.transform.scale.x, e.transform.scale.y, e.transform.scale.z),
                events = e.events.Select(ev => new { ev.eventType, actions = ev.actions.Select(a => new { a.actionType, a.values }) })
            }));
            Assert.Equal(Json(saved.exerciseElements.elementsList), Json(again.exerciseElements.elementsList));
            Assert.False(editor.World.Logged(LogType.Exception, ""));
            Assert.False(editor.World.Logged(LogType.Error, ""));
        }

        [Fact]
        public void J13_AnExerciseWrittenWithIdsOutOfOrderKeepsItsIds()
        {
            using var editor = new ExerciseEditor();
            // Exit leaves the training manager's first screen shown, where Load presses its Load
            // button.
            editor.Exit();
            var file = Path.Combine(editor.World.DataPath, "Desorden.tm");
            File.WriteAllText(file, @"{ ""exerciseInitialConfig"": { ""exerciseName"": ""Desorden"", ""scenery"": ""City"", ""dayTime"": ""Day"", ""weather"": ""Sunny"", ""weatherIntensity"": ""None"" },
              ""exerciseElements"": { ""elementsList"": [
                { ""id"": 5, ""elementType"": ""SpawnPoints"", ""prefabIndex"": 0,
                  ""properties"": { ""mainProperties"": [ { ""propertyType"": ""Name"", ""value"": ""Salida"" }, { ""propertyType"": ""Visible"", ""value"": ""True"" } ], ""secondaryProperties"": [] },
                  ""transform"": { ""position"": { ""x"": 10, ""y"": 0, ""z"": 0 }, ""rotation"": { ""x"": 0, ""y"": 90, ""z"": 0 }, ""scale"": { ""x"": 1, ""y"": 1, ""z"": 1 } },
                  ""events"": [ { ""eventType"": ""Start"", ""actions"": [ { ""actionType"": ""Weather"", ""values"": [ ""Snow"", ""Moderate"" ] },
                    { ""actionType"": ""Hour"", ""values"": [ ""Dusk"" ] }, { ""actionType"": ""Weather"", ""values"": [ ""Storm"", ""High"" ] } ] } ] },
                { ""id"": 1, ""elementType"": ""Route"", ""prefabIndex"": 0,
                  ""properties"": { ""mainProperties"": [ { ""propertyType"": ""Name"", ""value"": ""Ruta"" }, { ""propertyType"": ""Visible"", ""value"": ""False"" } ],
                    ""secondaryProperties"": [ { ""position"": { ""x"": -10, ""y"": 0, ""z"": 0 }, ""properties"": [] }, { ""position"": { ""x"": -10, ""y"": 0, ""z"": 10 }, ""properties"": [] } ] },
                  ""transform"": { ""position"": { ""x"": -10, ""y"": 0, ""z"": 0 }, ""rotation"": { ""x"": 0, ""y"": 0, ""z"": 0 }, ""scale"": { ""x"": 1, ""y"": 1, ""z"": 1 } },
                  ""events"": [] } ] } }");

            editor.Load(file);

            // Ids 5 and 1 are kept, not renumbered from 0, in the widgets and in the model.
            Assert.Equal(new short[] { 1, 5 }, editor.Widgets.Select(w => w.IdElement).OrderBy(id => id));
            Assert.Equal(new short[] { 1, 5 }, editor.Configuration.Elements.Keys.OrderBy(id => id));
            // The file's rotation.y of 90 is read as a yaw in degrees.
            Assert.Equal(90f, editor.Widget(5).WidgetInfo.rotation.eulerAngles.y, 2);
            Assert.Equal(2, editor.Nodes(1).Length);
            Assert.Equal(("Ruta", false), (((RouteProperty)editor.Configuration.Elements[1].ElementProperty).Name, ((RouteProperty)editor.Configuration.Elements[1].ElementProperty).Visible));
            // A day phase or weather this product does not offer comes back as its first one.
            Assert.Equal(new[] { "Snow,Moderate", "Sunrise", "Sunny,None" },
                editor.Configuration.Elements[5].Events[TMEventsEnum.Start].Actions.Select(a => string.Join(",", a.Values)));
            // The next new element takes one above the highest loaded id: 5 + 1 = 6.
            Assert.Equal((short)6, editor.Create(LocalElements.Trigger, C).IdElement);
        }

        [Fact]
        public void J14_SaveWritesTheEditorsElementsWhereTheDialogSays()
        {
            using var editor = new ExerciseEditor();
            BuildExercise(editor);
            var path = Path.Combine(editor.World.DataPath, "Cruce");

            // A dialog answered with an empty path writes no file.
            editor.Save("");
            Assert.False(File.Exists(path + ".tm"));
            // The path has no extension; the save adds .tm.
            editor.Save(path);

            var elements = JsonUtils.LoadFromFile<ExerciseSetup>(path + ".tm").exerciseElements.elementsList.ToDictionary(e => e.id);
            Assert.Equal(new short[] { 0, 2, 3 }, elements.Keys.OrderBy(id => id));
            var barrier = elements[0];
            Assert.Equal((LocalElements.Object, 1), (barrier.elementType, barrier.prefabIndex));
            Near(A + new Vector3(5, 0, 0), barrier.transform.position);
            Near(new Vector3(2, 2, 2), barrier.transform.scale);
            // Rotation is only checked to be non-zero here; J13 compares it with the loaded yaw.
            Assert.NotEqual(0f, barrier.transform.rotation.y);
            // Main properties are saved as strings: the new name, and the hidden flag as False.
            Assert.Equal(new[] { (TMPropertyEnum.Name, "Valla"), (TMPropertyEnum.Visible, "False") }, barrier.properties.mainProperties.Select(p => (p.propertyType, p.value)));
            var start = Assert.Single(elements[2].events);
            Assert.Equal(TMEventsEnum.Start, start.eventType);
            // Weather comes before Hour, as moved in BuildExercise, with each action's values
            // joined by commas.
            Assert.Equal(new[] { (TMActionEnum.Weather, "Rain,Moderate"), (TMActionEnum.Hour, "Night") },
                start.actions.Select(a => (a.actionType, string.Join(",", a.values))));
            // Route nodes are saved as secondary properties with their positions.
            Near(new[] { C, C + new Vector3(0, 0, 10), C + new Vector3(10, 0, 10) }, elements[3].properties.secondaryProperties.Select(n => n.position));
            // The route keeps its default name, Route_3.
            Assert.Equal(("Route_3", LocalElements.Route), (elements[3].properties.mainProperties[0].value, elements[3].elementType));
        }

        [Fact]
        public void J15_LeavingTheEditorClosesItsWidgetsCanvasesAndSignals()
        {
            using var editor = new ExerciseEditor();
            editor.Create(LocalElements.SpawnPoints, A);
            editor.CreateRoute(B, B + new Vector3(0, 0, 10));
            // The model is kept to check that it is emptied once the editor is gone.
            var configuration = editor.Configuration;

            editor.Exit();
            editor.Frames(2);

            Assert.Empty(Object.FindObjectsOfType<ElementWidgetView>());
            Assert.Null(ExerciseEditor.Find<ElementCanvasView>());
            Assert.Null(ExerciseEditor.Find<ExerciseCanvasView>());
            Assert.Null(ExerciseEditor.Find<Dalvovo.Application.PI.TM.Services.TMCameraService>());
            Assert.Empty(configuration.Elements);
            // The editor's signals are gone from the hub, and asking for them throws.
            Assert.Throws<InvalidOperationException>(() => SignalHub.GetSignal<SelectWidgetSignal>());
            Assert.Throws<InvalidOperationException>(() => SignalHub.GetSignal<CreateElementSignal>());

            editor.Press(ExerciseEditor.Find<Dalvovo.Application.Services.GUI.Mvc.TMNewLoadScreenView>().transform, "New");
            editor.Next();
            Assert.Empty(editor.Widgets);
            // A new editor starts numbering from 0 again.
            Assert.Equal((short)0, editor.Create(LocalElements.Trigger, A).IdElement);
            Assert.False(editor.World.Logged(LogType.Exception, ""));
        }

        [Fact]
        public void J16_TheElementFactoryMakesEachKindWithItsProperty()
        {
            using var editor = new ExerciseEditor();
            var factory = editor.Scope.Resolve<ElementFactory>();

            Assert.IsType<ObjectProperty>(Assert.IsType<ObjectElement>(factory.CreateElement(LocalElements.Object, 1)).ElementProperty);
            // Object keeps the prefab index it is given; a spawn point ignores it and gets 0.
            Assert.Equal(1, factory.CreateElement(LocalElements.Object, 1).PrefabIndex);
            Assert.IsType<SpawnPointProperty>(Assert.IsType<SpawnPointElement>(factory.CreateElement(LocalElements.SpawnPoints, 1)).ElementProperty);
            Assert.Equal(0, factory.CreateElement(LocalElements.SpawnPoints, 1).PrefabIndex);
            Assert.IsType<RouteProperty>(Assert.IsType<RouteElement>(factory.CreateElement(LocalElements.Route)).ElementProperty);
            Assert.IsType<TriggerProperty>(Assert.IsType<TriggerElement>(factory.CreateElement(LocalElements.Trigger)).ElementProperty);
            // None is not a kind the factory makes.
            Assert.Throws<ArgumentException>(() => factory.CreateElement(LocalElements.None));
        }

        [Fact]
        public void J17_TheEditorsAssetsCoverEveryKindEventAndAction()
        {
            using var editor = new ExerciseEditor();
            var actions = editor.Scope.Resolve<ElementActionDictionary>();
            var events = editor.Scope.Resolve<ElementEventDictionary>();
            var categories = editor.Scope.Resolve<ElementActionCategoriesDictionary>();
            var widgets = editor.Scope.Resolve<MapElementWidgetConfig>();
            var kinds = Enum.GetValues<LocalElements>().Where(k => k != LocalElements.None).ToArray();

            foreach (var action in Enum.GetValues<TMActionEnum>())
            {
                Assert.NotNull(actions.ActionPrefabDictionary[action]);
                // Each action's constructor takes an id; 4 is an arbitrary id checked to come back
                // with the right type.
                var model = actions.ActionElementDictionary[action]((short)4);
                Assert.Equal((action, (short)4), (model.ActionType, model.Id));
                // Every model must accept the same arbitrary value without throwing.
                model.SetValues("x", 0);
            }
            // Sorted lists are compared, so each action sits in exactly one category and none is
            // missing.
            Assert.Equal(Enum.GetValues<TMActionEnum>().OrderBy(a => a), categories.CategoryDictionary.Values.SelectMany(a => a).OrderBy(a => a));
            Assert.Equal(kinds.OrderBy(k => k), events.EventDictionary.Keys.OrderBy(k => k));
            Assert.Equal(kinds.OrderBy(k => k), widgets.elementsDictionary.Keys.OrderBy(k => k));
            // Each widget config entry names the same kind as its key.
            Assert.All(widgets.elementsDictionary, entry => Assert.Equal(entry.Key, entry.Value.element));
            Assert.IsType<RouteWidgetView>(widgets.elementsDictionary[LocalElements.Route].elementWidget);
            Assert.IsType<ObjectWidgetView>(widgets.elementsDictionary[LocalElements.Object].elementWidget);
            Assert.NotNull(widgets.routeNodeWidget);
        }

        /// <summary>The configuration model of an editor, with one element of each kind and the
        /// signals it sent.</summary>
        private static (ExerciseEditor, ExerciseConfigurationModel, List<string>) Model()
        {
            // The caller owns the editor and disposes it; the listeners turn each signal into a
            // line of text in sent.
            var editor = new ExerciseEditor();
            var model = editor.Configuration;
            var sent = new List<string>();
            SignalHub.GetSignal<AddEventSignal>().AddListener((type, id) => sent.Add($"event {type} {id}"));
            SignalHub.GetSignal<MoveActionSignal>().AddListener((type, action, index, id) => sent.Add($"move {action} {index}"));
            SignalHub.GetSignal<RemoveActionSignal>().AddListener((type, index, id) => sent.Add($"remove {index}"));
            SignalHub.GetSignal<UpdateActionMobilitySignal>().AddListener((action, up, down) => sent.Add($"mobility {action} {up} {down}"));
            SignalHub.GetSignal<AddMiddleRouteNodeSignal>().AddListener((id, node) => sent.Add($"middle {node}"));
            SignalHub.GetSignal<RemoveVisualRouteNodeSignal>().AddListener((id, node) => sent.Add($"delete {node}"));
            // Ids 7 and 8 are given directly, with no widgets on the map.
            model.CreateElement(LocalElements.SpawnPoints, 7, 0);
            model.CreateElement(LocalElements.Route, 8, 0);
            return (editor, model, sent);
        }

        [Fact]
        public void ActionsKeepTheOrderTheyWereAddedInAndMovesSwapTwoOfThem()
        {
            var (editor, model, sent) = Model();
            using var _ = editor;
            var factory = editor.Scope.Resolve<ElementActionFactory>();
            // A bare parent for the action rows, so MoveAction's reordering of the rows can be
            // read back.
            var rows = new GameObject("Actions").transform;
            model.AddEvent("Start", 7);
            foreach (var action in new[] { TMActionEnum.Hour, TMActionEnum.Weather, TMActionEnum.Timer })
            {
                model.AddAction(action, TMEventsEnum.Start, 7);
                factory.InstantiateElementAction(action, rows, TMEventsEnum.Start, 7, null);
            }
            var actions = model.Elements[7].Events[TMEventsEnum.Start].Actions;
            // Action ids count from 0 in add order.
            Assert.Equal(new short[] { 0, 1, 2 }, actions.Select(a => a.Id));
            sent.Clear();

            // Moving index 2 to 0 swaps the two: Hour, Weather, Timer becomes Timer, Weather,
            // Hour, with Weather untouched; the rows follow.
            model.MoveAction(2, 0, TMEventsEnum.Start, 7);
            Assert.Equal(new[] { TMActionEnum.Timer, TMActionEnum.Weather, TMActionEnum.Hour }, actions.Select(a => a.ActionType));
            Assert.Equal(new[] { "Timer_2", "Weather_1", "Hour_0" }, rows.Cast<Transform>().Select(r => r.name));
            // Index -1 is refused: nothing moves and no signal is sent.
            model.MoveAction(-1, 0, TMEventsEnum.Start, 7);
            Assert.Equal(3, actions.Count);
            // One move signal per moved action, as action id then new index: id 0 to 2, id 2 to 0.
            Assert.Equal(new[] { "move 0 2", "move 2 0" }, sent.Where(s => s.StartsWith("move")));

            sent.Clear();
            model.UpdateActionMobility(TMEventsEnum.Start, 7);
            // Mobility is sent for each action from top to bottom: the top one can only go down,
            // the bottom one only up.
            Assert.Equal(new[] { "mobility 2 False True", "mobility 1 True True", "mobility 0 True False" }, sent);
            sent.Clear();
            model.RemoveAction(TMEventsEnum.Start, 1, 7);
            // Index 5 is out of range, so only the first removal sends a signal.
            model.RemoveAction(TMEventsEnum.Start, 5, 7);
            Assert.Equal(new[] { "remove 1" }, sent.Where(s => s.StartsWith("remove")));
            Assert.Equal(new[] { TMActionEnum.Timer, TMActionEnum.Hour }, actions.Select(a => a.ActionType));
            // The value lands on Hour, whose id is 0 although it now sits at position 1, so the
            // action is found by id.
            model.UpdateActionValues("Night", 0, TMEventsEnum.Start, 0, 7);
            Assert.Equal(new[] { "Night" }, actions[1].Values);
        }

        [Fact]
        public void AnEventTheElementHasIsRefused()
        {
            var (editor, model, sent) = Model();
            using var _ = editor;

            model.AddEvent("Start", 7);
            model.AddEvent("Start", 7);
            // A duplicate Start and an unknown event name are both refused without a signal; the
            // same event on another element is accepted.
            model.AddEvent("Nowhere", 7);
            model.AddEvent("Start", 8);

            Assert.Equal(new[] { "event Start 7", "event Start 8" }, sent);
            Assert.Single(model.Elements[7].Events);
            model.RemoveEvent(TMEventsEnum.Start, 7);
            // Once removed, Start can be added again.
            model.AddEvent("Start", 7);
            Assert.Equal("event Start 7", sent.Last());
        }

        [Fact]
        public void RouteNodesAreInsertedAndDeletedInPlaceAndEachIsRecordedOnce()
        {
            var (editor, model, sent) = Model();
            using var _ = editor;
            var route = (RouteProperty)model.Elements[8].ElementProperty;
            for (short i = 0; i < 3; i++)
                model.AddRouteNode(8, i);
            for (short i = 0; i < 3; i++)
                model.UpdateSecondaryProperty(8, i, TMPropertyEnum.Speed, $"{i}0");

            // AddMiddleRouteNode only signals the insertion at 1; the node count stays 3 until
            // AddRouteNode records the node.
            model.AddMiddleRouteNode(8, 1);
            Assert.Equal(new[] { "middle 1" }, sent);
            Assert.Equal(3, route.Nodes.Count);
            model.AddRouteNode(8, 1);
            // The node recorded at index 1 has no speed, and the old nodes after it shift up one
            // place.
            Assert.Equal(new[] { "00", null, "10", "20" }, route.Nodes.Select(n => n.Speed));

            // Removing index 2 drops the node with speed 10 and signals delete 2.
            model.RemoveRouteNode(8, 2);
            Assert.Equal(new[] { "00", null, "20" }, route.Nodes.Select(n => n.Speed));
            Assert.Equal("delete 2", sent.Last());
        }
    }
}
