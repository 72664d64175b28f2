/*
 * Drives NodeCanvas state machines inside a test world and reads their current state by name. The
 * first test boots the application and waits for the start screen. It then presses the Instructor
 * button and steps back through the flow manager, checking that the graph's state follows each
 * move. The second test writes a one-transition FSM asset, loads it onto an inactive GameObject
 * and checks which state a string-against-enum condition leads to. The third writes a
 * configuration file before boot and reads the parsed simulation type back from the container.
 */
using Dalvovo.Application.Configuration;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.PI.Core;
using Dalvovo.Application.Services.GUI.Mvc;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using UnityEngine;
using UnityEngine.UI;
using VContainer;
using VContainer.Unity;
using Xunit;

namespace Dalvovo.Tests
{
    public class NodeCanvasTests
    {
        /// <summary>
        /// The graph is cast to FSM, so an owner holding another graph type makes the cast throw;
        /// the returned name is compared with state names such as "Menu" and "Instructor".
        /// </summary>
        private static string State(FSMOwner owner) => ((FSM)owner.graph).currentStateName;

        [Fact]
        public void ThePIFlowGraphWaitsForTheApplicationAndThenFollowsThePIMode()
        {
            using var world = new World();
            world.BehindLicence();
            var app = world.Boot().GetComponent<LifetimeScope>().Container;
            // The owner is looked up only once the start screen view exists. FindObjectOfType
            // returns the first match, so the test relies on a single FSMOwner being in the scene
            // at that point.
            Assert.True(world.Until(() => Object.FindObjectOfType<PIStartScreenView>() != null));
            var owner = Object.FindObjectOfType<FSMOwner>();
            Assert.True(world.Until(() => State(owner) == "Menu"));
            // The log line shows the graph passed through "Starting" before it settled in "Menu".
            Assert.True(world.Logged(LogType.Log, "PIFlow state Starting"));

            // Invoking onClick runs the button's listeners directly, with no pointer input; two
            // frames then let the graph react before its state is read.
            Object.FindObjectOfType<PIStartScreenView>().transform.Find("Instructor").GetComponent<Button>().onClick.Invoke();
            world.Frames(2);
            Assert.Equal("Instructor", State(owner));

            // Stepping back one scope undoes the button press, so the graph is expected back in
            // "Menu".
            app.Resolve<IFlowManager>().UpdateToPreviousScope();
            Assert.True(world.Until(() => State(owner) == "Menu"));
        }

        /// <summary>
        /// With "TM" the text equals the enum name and the FSM moves to "Same". With "Tm" only the
        /// case differs, the condition fails and the FSM stays in "Starting", so the comparison is
        /// case-sensitive.
        /// </summary>
        [Theory]
        [InlineData("TM", "Same")]
        [InlineData("Tm", "Starting")]
        public void CheckStringEnumComparesTheTextWithTheEnumName(string text, string expected)
        {
            using var world = new World();
            EngineLoop.Boot(world.DataPath);
            // The FSM has one transition from "Starting" to "Same", guarded by CheckStringEnum.
            // Its parameters refer to the graph variables with a leading $, comparing the text
            // variable with a PIMode variable set to TM.
            world.Write("Compare.asset.json", @"{ ""type"": ""NodeCanvas.StateMachines.FSM"",
                ""variables"": [ { ""name"": ""text"", ""valueType"": ""System.String"", ""value"": """ + text + @""" },
                                 { ""name"": ""mode"", ""valueType"": ""Dalvovo.Application.PI.Core.PIMode"", ""value"": ""TM"" } ],
                ""states"": [ { ""name"": ""Starting"" }, { ""name"": ""Same"" } ],
                ""transitions"": [ { ""from"": ""Starting"", ""to"": ""Same"", ""conditions"": [ { ""task"": ""NodeCanvas.Tasks.Conditions.CheckStringEnum"",
                    ""parameters"": { ""valueA"": ""$text"", ""valueB"": ""$mode"" } } ] } ] }");
            var go = new GameObject("Compare");
            // The object stays inactive while the graph is assigned, so nothing on the owner runs
            // before it has a graph; activating it afterwards lets the FSM run.
            go.SetActive(false);
            go.AddComponent<FSMOwner>().graph = (Graph)AssetFiles.Load("Compare");
            go.SetActive(true);
            world.Frames(2);

            Assert.Equal(expected, State(go.GetComponent<FSMOwner>()));
        }

        /// <summary>What SimulationTypeTask sends to the client's flow graph.</summary>
        [Theory]
        [InlineData("REPLAY", SimulationType.REPLAY)]
        [InlineData("Training", SimulationType.NONE)]
        public void TheConfigurationGivesTheSimulationTypeItsFileNames(string type, SimulationType expected)
        {
            using var world = new World();
            // The file is written before Boot so the application reads it at start-up. "REPLAY"
            // gives SimulationType.REPLAY and "Training" gives NONE, while Info keeps the raw
            // string unchanged.
            world.Write("configuration/application/ConfigurationInfo.xml",
                $"<ConfigurationInfo><SimulationInfoType>{type}</SimulationInfoType></ConfigurationInfo>");
            var app = world.Boot().GetComponent<LifetimeScope>().Container;

            var configuration = app.Resolve<IConfiguration>();
            Assert.Equal(type, configuration.Info.SimulationInfoType);
            Assert.Equal(expected, configuration.SimulationMode);
        }
    }
}
