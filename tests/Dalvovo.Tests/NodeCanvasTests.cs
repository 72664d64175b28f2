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
        private static string State(FSMOwner owner) => ((FSM)owner.graph).currentStateName;

        [Fact]
        public void ThePIFlowGraphWaitsForTheApplicationAndThenFollowsThePIMode()
        {
            using var world = new World();
            world.BehindLicence();
            var app = world.Boot().GetComponent<LifetimeScope>().Container;
            Assert.True(world.Until(() => Object.FindObjectOfType<PIStartScreenView>() != null));
            var owner = Object.FindObjectOfType<FSMOwner>();
            Assert.True(world.Until(() => State(owner) == "Menu"));
            Assert.True(world.Logged(LogType.Log, "PIFlow state Starting"));

            Object.FindObjectOfType<PIStartScreenView>().transform.Find("Instructor").GetComponent<Button>().onClick.Invoke();
            world.Frames(2);
            Assert.Equal("Instructor", State(owner));

            app.Resolve<IFlowManager>().UpdateToPreviousScope();
            Assert.True(world.Until(() => State(owner) == "Menu"));
        }

        [Theory]
        [InlineData("TM", "Same")]
        [InlineData("Tm", "Starting")]
        public void CheckStringEnumComparesTheTextWithTheEnumName(string text, string expected)
        {
            using var world = new World();
            EngineLoop.Boot(world.DataPath);
            world.Write("Compare.asset.json", @"{ ""type"": ""NodeCanvas.StateMachines.FSM"",
                ""variables"": [ { ""name"": ""text"", ""valueType"": ""System.String"", ""value"": """ + text + @""" },
                                 { ""name"": ""mode"", ""valueType"": ""Dalvovo.Application.PI.Core.PIMode"", ""value"": ""TM"" } ],
                ""states"": [ { ""name"": ""Starting"" }, { ""name"": ""Same"" } ],
                ""transitions"": [ { ""from"": ""Starting"", ""to"": ""Same"", ""conditions"": [ { ""task"": ""NodeCanvas.Tasks.Conditions.CheckStringEnum"",
                    ""parameters"": { ""valueA"": ""$text"", ""valueB"": ""$mode"" } } ] } ] }");
            var go = new GameObject("Compare");
            go.SetActive(false);
            go.AddComponent<FSMOwner>().graph = (Graph)AssetFiles.Load("Compare");
            go.SetActive(true);
            world.Frames(2);

            Assert.Equal(expected, State(go.GetComponent<FSMOwner>()));
        }
    }
}
