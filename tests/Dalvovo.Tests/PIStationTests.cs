/*
 * Boots the application to the PI start screen. For each start button it checks the PI mode, which
 * Rewired player receives input and which container the flow manager holds as current. It then
 * steps back and checks that the start screen's state is restored. InputPlayer simulates one
 * button press and reads it back through Rewired.
 */
using System.Linq;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.PI.Core;
using Dalvovo.Application.PI.Instructor.Core;
using Dalvovo.Application.PI.Replay.Core;
using Dalvovo.Application.PI.TM.Core;
using Dalvovo.Application.Services.GUI.Mvc;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using VContainer;
using VContainer.Unity;
using Xunit;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    public class PIStationTests
    {
        /// <summary>Whether a pressed button reaches the input player of that name.</summary>
        private static bool InputPlayer(World world, string name)
        {
            // Button 1 is held for 0.05 s and one frame is advanced before reading, so true means
            // the named player received that press.
            SimulatedInput.Press(1, 0.05f);
            world.Frames(1);
            return ReInput.players.GetPlayer(name).GetButton(1);
        }

        [Theory]
        [InlineData("Instructor", PIMode.INSTRUCTOR, typeof(InstructorLifetimeScope), "Instructor")]
        [InlineData("TrainingManager", PIMode.TM, typeof(TrainingManagerLifetimeScope), "TrainingManager")]
        [InlineData("Telematics", PIMode.REPLAY, typeof(ReplayLifetimeScope), "Replay")]
        public void EachStartButtonOpensItsScopeAndLeavingItReturnsToTheStartScreen(string button, PIMode mode, System.Type scope, string inputPlayer)
        {
            using var world = new World();
            world.BehindLicence();
            world.Boot();
            Assert.True(world.Until(() => Object.FindObjectOfType<PIStartScreenView>() != null));
            var pi = Object.FindObjectOfType<PILifetimeScope>().Container;
            var piManager = pi.Resolve<IPIManager>();
            Assert.Equal(PIMode.NONE, piManager.Mode);

            Object.FindObjectOfType<PIStartScreenView>().transform.Find(button).GetComponent<Button>().onClick.Invoke();
            world.Frames(2);

            // Single throws unless exactly one object of the scope type exists, so a missing or
            // duplicated scope fails the test.
            var opened = (LifetimeScope)Object.FindObjectsOfType(scope, false).Single();
            Assert.Equal((mode, true, false), (piManager.Mode, InputPlayer(world, inputPlayer), InputPlayer(world, "Menu")));
            Assert.Same(opened.Container, pi.Resolve<IFlowManager>().CurrentIObjectResolver);

            pi.Resolve<IFlowManager>().UpdateToPreviousScope();
            world.Frames(2);

            // A destroyed Unity object compares as false, so this asserts the opened scope was
            // destroyed.
            Assert.False(opened);
            Assert.NotNull(Object.FindObjectOfType<PIStartScreenView>());
            // After leaving, the mode is MENU rather than the initial NONE, input goes only to the
            // Menu player, and the PI container is current again.
            Assert.Equal((PIMode.MENU, false, true), (piManager.Mode, InputPlayer(world, inputPlayer), InputPlayer(world, "Menu")));
            Assert.Same(pi, pi.Resolve<IFlowManager>().CurrentIObjectResolver);
        }
    }
}
