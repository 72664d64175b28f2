/*
 * Drives the PI station's training manager through its real screens inside a booted World. Each
 * test opens it from the start screen, clicks buttons and sets toggles found by hierarchy path,
 * and runs frames so the views can react. It then checks the visible labels and the current
 * exercise setup held by ITMModel. The helpers keep no state of their own and look the scene up
 * again on every call, so each works only while the screen it searches for is loaded. The last
 * tests go on into the editor scope and its additive scenery scenes, and save an exercise through
 * TMEditorModel to read the written JSON back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.dalvovo.core.application.managers.exercise;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.core;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc.screen;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.PI.Core;
using Dalvovo.Application.PI.TM.Core;
using Dalvovo.Application.PI.TM.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using Dalvovo.Application.PI.TM.Mvc.TrainingManagerMVC;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Services.GUI.Mvc;
using Dalvovo.Application.Services.Hook.utils;
using Dalvovo.Utils;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VContainer;
using Xunit;
using static Assets.dalvovo.core.application.managers.exercise.ExerciseSetup;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    public class TrainingManagerTests
    {
        /// <summary>
        /// Returns null when no live object of that type exists, which the Until conditions and
        /// Assert.Null checks use to tell whether a screen or scope has opened or closed.
        /// </summary>
        private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        /// <summary>Boots the PI station and opens the training manager from its start screen.</summary>
        private static IObjectResolver OpenTrainingManager(World world)
        {
            // The licence data is written into the copied folder before Boot reads that folder.
            world.BehindLicence();
            world.Boot();
            // Screens appear some frames after the action that opens them, so the test waits, up
            // to Until's frame limit, before clicking.
            Assert.True(world.Until(() => Find<PIStartScreenView>() != null));
            Click(Find<PIStartScreenView>(), "TrainingManager");
            Assert.True(world.Until(() => Find<TMNewLoadScreenView>() != null));
            // Returns the training manager's own container, so tests resolve ITMModel, the
            // orchestrator and the flow manager from the scope that holds them.
            return Find<TrainingManagerLifetimeScope>().Container;
        }

        /// <summary>
        /// Invokes onClick directly instead of simulating input; the path is relative to the
        /// screen, for example "Bar/Back", and a path that matches no child makes GetComponent
        /// throw on null.
        /// </summary>
        private static void Click(Component screen, string path) => screen.transform.Find(path).GetComponent<Button>().onClick.Invoke();

        private static void Navigate(World world, string button)
        {
            // The frame afterwards lets the flow react to the button before the caller checks the
            // result.
            Click(Find<NavigationView>(), "Bar/" + button);
            world.Frames(1);
        }

        private static void New(World world)
        {
            // One frame is enough for the new/load screen to give way to the setup screen, as the
            // tests assert straight after.
            Click(Find<TMNewLoadScreenView>(), "New");
            world.Frames(1);
        }

        private static Transform SetupScreen => Find<TMExerciseInitialConfigScreenView>().transform;
        /// <summary>
        /// Each child of a group's Options container holds one toggle, read in hierarchy order, so
        /// Labels keeps the order the screen shows.
        /// </summary>
        private static List<Toggle> Options(string group) => SetupScreen.Find(group + "/Options").Cast<Transform>().Select(t => t.GetComponent<Toggle>()).ToList();
        private static string Label(Toggle toggle) => toggle.GetComponentInChildren<TMP_Text>().text;
        private static string[] Labels(string group) => Options(group).Select(Label).ToArray();
        /// <summary>
        /// Single throws unless exactly one toggle in the group is on, so every Chosen call also
        /// checks that the group's choices are exclusive.
        /// </summary>
        private static string Chosen(string group) => Options(group).Where(t => t.isOn).Select(Label).Single();
        private static TMP_InputField NameInput => SetupScreen.Find("Name/Input").GetComponent<TMP_InputField>();

        private static void Choose(World world, string group, string option)
        {
            // Setting isOn raises the toggle's change event; the following frame lets dependent
            // options, such as the intensities of a weather, be rebuilt.
            Options(group).Single(t => Label(t) == option).isOn = true;
            world.Frames(1);
        }

        private static void TypeName(string name)
        {
            // Setting text does not raise onEndEdit, so the handler is invoked by hand as if the
            // user had finished typing.
            NameInput.text = name;
            NameInput.onEndEdit.Invoke(name);
        }

        private static void Fill(World world, string name, DayPhaseType dayPhase, WeatherType weather, WeatherIntensityType intensity)
        {
            TypeName(name);
            Choose(world, "Scenery", "City");
            // Option labels are the enum names, so ToString selects the matching toggle.
            Choose(world, "DayPhase", dayPhase.ToString());
            Choose(world, "Weather", weather.ToString());
            Choose(world, "Intensity", intensity.ToString());
        }

        /// <summary>
        /// Reads the model's setup on each call, so after New, Load or Back it reflects whatever
        /// ExerciseSetup the model now holds.
        /// </summary>
        private static ExerciseInitialConfig Config(IObjectResolver tm) => tm.Resolve<ITMModel>().CurrentExerciseSetup.exerciseInitialConfig;

        private static ExerciseInitialConfig Values(string name, DayPhaseType dayPhase, WeatherType weather, WeatherIntensityType intensity)
            => new ExerciseInitialConfig { exerciseName = name, scenery = "City", dayTime = dayPhase, weather = weather, weatherIntensity = intensity };

        [Fact]
        public void TheTrainingManagerStartsOnItsFirstScreenAndBackLeavesIt()
        {
            using var world = new World();
            var tm = OpenTrainingManager(world);

            // The orchestrator becomes ready some frames after its screen appears; only then are
            // the start screen's absence and the switch to TM mode checked.
            Assert.True(world.Until(() => tm.Resolve<ITMOrchestrator>().IsReady));
            Assert.Null(Find<PIStartScreenView>());
            Assert.Equal(PIMode.TM, tm.Resolve<IPIManager>().Mode);

            // Back on the first screen tears down the whole training manager scope, not just its
            // screen.
            Navigate(world, "Back");

            Assert.True(world.Until(() => Find<PIStartScreenView>() != null));
            Assert.Null(Find<TrainingManagerLifetimeScope>());
            Assert.Null(Find<TMNewLoadScreenView>());
        }

        [Fact]
        public void NewShowsTheSetupScreenWithTheProductsOptionsAndTheFirstOfEachChosen()
        {
            using var world = new World();
            var tm = OpenTrainingManager(world);
            // Kept so the test can show that New replaces the setup object rather than resetting
            // it in place.
            var before = tm.Resolve<ITMModel>().CurrentExerciseSetup;

            New(world);

            Assert.Null(Find<TMNewLoadScreenView>());
            Assert.NotSame(before, tm.Resolve<ITMModel>().CurrentExerciseSetup);
            Assert.Equal(new[] { "City" }, Labels("Scenery"));
            Assert.Equal(new[] { "Sunrise", "Day", "Sunset", "Night" }, Labels("DayPhase"));
            Assert.Equal(new[] { "Sunny", "Cloudy", "Rain", "Hail", "Snow" }, Labels("Weather"));
            Assert.Equal(new[] { "None" }, Labels("Intensity"));
            // The defaults are the first option of every group plus the preset name, and the model
            // holds the same values as the screen.
            Assert.Equal(("Ejercicio", "City", "Sunrise", "Sunny", "None"),
                (NameInput.text, Chosen("Scenery"), Chosen("DayPhase"), Chosen("Weather"), Chosen("Intensity")));
            Assert.Equal(Values("Ejercicio", DayPhaseType.Sunrise, WeatherType.Sunny, WeatherIntensityType.None), Config(tm));
        }

        [Fact]
        public void TheChoicesOnTheSetupScreenGoIntoTheExercise()
        {
            using var world = new World();
            var tm = OpenTrainingManager(world);
            New(world);

            Fill(world, "Cruce nocturno", DayPhaseType.Night, WeatherType.Snow, WeatherIntensityType.Moderate);

            Assert.Equal(Values("Cruce nocturno", DayPhaseType.Night, WeatherType.Snow, WeatherIntensityType.Moderate), Config(tm));
            // Choosing Night must switch off Sunrise, leaving one day phase selected.
            Assert.Single(Options("DayPhase"), t => t.isOn);
        }

        [Fact]
        public void EachWeatherOffersItsOwnIntensitiesAndChoosingItStartsFromTheFirst()
        {
            using var world = new World();
            var tm = OpenTrainingManager(world);
            New(world);

            foreach (var weather in new[] { WeatherType.Rain, WeatherType.Cloudy, WeatherType.Hail, WeatherType.Snow, WeatherType.Sunny })
            {
                // The last intensity is chosen first so that the check below on the first
                // intensity shows a reset, not a value left over; on the first pass only None
                // exists, so last and first are the same toggle.
                Choose(world, "Intensity", Labels("Intensity").Last());
                Choose(world, "Weather", weather.ToString());

                // The expected intensity list for each weather comes from the EnvironmentData
                // table, in its order.
                var intensities = EnvironmentData.IntensityWeatherAvailable[weather];
                Assert.Equal(intensities.Select(i => i.ToString()), Labels("Intensity"));
                Assert.Equal(intensities[0].ToString(), Chosen("Intensity"));
                Assert.Equal((weather, intensities[0]), (Config(tm).weather, Config(tm).weatherIntensity));
            }
        }

        [Fact]
        public void BackFromTheSetupScreenDiscardsTheExercise()
        {
            using var world = new World();
            var tm = OpenTrainingManager(world);
            New(world);
            Fill(world, "Cruce nocturno", DayPhaseType.Night, WeatherType.Rain, WeatherIntensityType.High);

            Navigate(world, "Back");

            Assert.NotNull(Find<TMNewLoadScreenView>());
            Assert.Null(Find<TMExerciseInitialConfigScreenView>());
            // Back restores the defaults of a fresh ExerciseSetup, and the next New again starts
            // from the preset values rather than the discarded ones.
            Assert.Equal(new ExerciseSetup().exerciseInitialConfig, Config(tm));

            New(world);
            Assert.Equal(Values("Ejercicio", DayPhaseType.Sunrise, WeatherType.Sunny, WeatherIntensityType.None), Config(tm));
        }

        [Fact]
        public void LoadFillsTheSetupScreenWithTheSavedExercise()
        {
            using var world = new World();
            var tm = OpenTrainingManager(world);
            var file = Path.Combine(world.DataPath, "Cruce.tm");
            // Enum fields are written by name, and the element list is empty so only the initial
            // config is loaded.
            File.WriteAllText(file, @"{ ""exerciseInitialConfig"": { ""exerciseName"": ""Cruce nocturno"", ""scenery"": ""City"",
                ""dayTime"": ""Night"", ""weather"": ""Rain"", ""weatherIntensity"": ""High"" },
                ""exerciseElements"": { ""elementsList"": [] } }");

            // The answer is the path the next open dialog gives back, so Load reads this file
            // without showing a real dialog.
            StandaloneFileBrowser.Answer(file);
            Click(Find<TMNewLoadScreenView>(), "Load");
            world.Frames(1);

            Assert.Null(Find<TMNewLoadScreenView>());
            Assert.Equal(("Cruce nocturno", "City", "Night", "Rain", "High"),
                (NameInput.text, Chosen("Scenery"), Chosen("DayPhase"), Chosen("Weather"), Chosen("Intensity")));
            Assert.Equal(Values("Cruce nocturno", DayPhaseType.Night, WeatherType.Rain, WeatherIntensityType.High), Config(tm));
        }

        [Fact]
        public void ACancelledOpenDialogStaysOnTheFirstScreen()
        {
            using var world = new World();
            var tm = OpenTrainingManager(world);
            var before = tm.Resolve<ITMModel>().CurrentExerciseSetup;

            // Load must leave the first screen, the model's setup object and the error log
            // untouched when the dialog gives no file.
            StandaloneFileBrowser.Answer("");
            Click(Find<TMNewLoadScreenView>(), "Load");
            world.Frames(1);

            Assert.NotNull(Find<TMNewLoadScreenView>());
            Assert.Null(Find<TMExerciseInitialConfigScreenView>());
            Assert.Same(before, tm.Resolve<ITMModel>().CurrentExerciseSetup);
            Assert.False(world.Logged(LogType.Error, ""));
        }

        [Fact]
        public void NextOpensTheEditorScopeWithTheExerciseSceneryAndLeavingItUnloadsIt()
        {
            using var world = new World();
            var tm = OpenTrainingManager(world);
            New(world);
            Fill(world, "Cruce nocturno", DayPhaseType.Day, WeatherType.Cloudy, WeatherIntensityType.None);

            // Next leaves the setup screen for the editor, which runs in its own lifetime scope.
            Navigate(world, "Next");

            var editor = Find<TrainingManagerEditorLifetimeScope>();
            Assert.True(world.Until(() => editor.Container.Resolve<ITrainingManagerEditorOrchestrator>().IsReady));
            var scenery = editor.Container.Resolve<ISceneryContext>();
            Assert.Equal(("City", LoadSceneMode.Additive), (scenery.SceneryName, scenery.LoadMode));
            // Skip(1) drops the first loaded scene, the one left alone after leaving, which leaves
            // the four scenes the City scenery adds.
            Assert.Equal(new[] { "City_oc", "City_Terrain", "City_Roads", "City_lighting" }, LoadedScenes().Skip(1));
            var flow = tm.Resolve<IFlowManager>();
            // The flow manager points at the innermost scope; stepping back must unload the added
            // scenes, destroy the editor scope and make the training manager's container current
            // again.
            Assert.Same(editor.Container, flow.CurrentIObjectResolver);

            flow.UpdateToPreviousScope();

            Assert.True(world.Until(() => LoadedScenes().Length == 1));
            // Unity's bool conversion on an object turns false once the object is destroyed, so
            // this checks the editor scope is gone.
            Assert.False(editor);
            Assert.Same(tm, flow.CurrentIObjectResolver);
        }

        private static string[] LoadedScenes() => Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();

        /// <summary>
        /// A minimal concrete element, so the test can build an exercise element without a scene;
        /// the prefab index goes to the base and ends up in the saved file.
        /// </summary>
        private sealed class Marker : ExerciseElement<ExampleProperty>
        {
            public Marker(ExampleProperty property, int prefabIndex) : base(property, LocalElements.Object, prefabIndex) { }
        }

        private sealed class HourChange : ElementAction
        {
            /// <summary>
            /// The values are stored in the inherited _values field, which the save writes as the
            /// action's values, "21:30" here.
            /// </summary>
            public HourChange(short id, params string[] values) : base(id) { _values = values; }
            public override TMActionEnum ActionType => TMActionEnum.Hour;
        }

        [Fact]
        public void TheEditorSavesTheExerciseWithItsElementsWhereTheDialogSays()
        {
            using var world = new World();
            var tm = OpenTrainingManager(world);
            New(world);
            Fill(world, "Cruce nocturno", DayPhaseType.Sunset, WeatherType.Hail, WeatherIntensityType.Low);
            var property = new ExampleProperty();
            property.ChangeName("Cono");
            property.ToggleVisibility(false);
            var marker = new Marker(property, 2);
            marker.AddEvent(TMEventsEnum.Enter);
            marker.Events[TMEventsEnum.Enter].AddAction(new HourChange(0, "21:30"));
            var widget = new WidgetInfo(LocalElements.Object, new Vector3(1, 2, 3)) { rotation = Quaternion.Euler(0, 90, 0), scale = new Vector3(2, 2, 2) };
            // The element and its widget share key 7, which becomes the saved id; the element
            // supplies type, prefab index, properties and events, and the widget supplies the
            // transform.
            tm.Resolve<TMModel>().UpdateExerciseElements(new Dictionary<short, ExerciseElement> { { 7, marker } }, new Dictionary<short, WidgetInfo> { { 7, widget } });

            // The dialog gives a path without extension, and the file is then found at that path
            // with .tm added.
            StandaloneFileBrowser.Answer(Path.Combine(world.DataPath, "Cruce"));
            // TMEditorModel is built by hand from the training manager's services, so saving is
            // tested without opening the editor scope.
            new TMEditorModel(tm, tm.Resolve<IFlowManager>(), tm.Resolve<ScreenViewDatabase>())
                .SaveExerciseSetup(tm.Resolve<ITMModel>().CurrentExerciseSetup, tm.Resolve<TMModel>().EXERCISESETUPPATH);

            var saved = JsonUtils.LoadFromFile<ExerciseSetup>(Path.Combine(world.DataPath, "Cruce.tm"));
            Assert.Equal(Values("Cruce nocturno", DayPhaseType.Sunset, WeatherType.Hail, WeatherIntensityType.Low), saved.exerciseInitialConfig);
            var element = Assert.Single(saved.exerciseElements.elementsList);
            Assert.Equal(((short)7, LocalElements.Object, 2), (element.id, element.elementType, element.prefabIndex));
            Assert.Equal((new Vector3(1, 2, 3), new Vector3(2, 2, 2)), (element.transform.position, element.transform.scale));
            // The widget's rotation was given as a quaternion and is read back as Euler degrees,
            // so y is compared with 90 allowing for float rounding.
            Assert.Equal(90f, element.transform.rotation.y, 3);
            // The main properties come out name first, then visibility written as the bool's text.
            Assert.Equal(new[] { (TMPropertyEnum.Name, "Cono"), (TMPropertyEnum.Visible, "False") },
                element.properties.mainProperties.Select(p => (p.propertyType, p.value)));
            var savedEvent = Assert.Single(element.events);
            var action = Assert.Single(savedEvent.actions);
            Assert.Equal((TMEventsEnum.Enter, TMActionEnum.Hour, "21:30"), (savedEvent.eventType, action.actionType, Assert.Single(action.values)));
        }
    }
}
