/*
 * Boots the application with the product file's input controller set to Dragon8x8, then checks in
 * simulation mode that values written to the static cabin Board come out of the input service as
 * axis and button values. Dispose zeroes every signal the fixture may set before the world goes,
 * so no value carries into a later test.
 */
using System;
using System.IO;
using System.Xml.Linq;
using CabinBoard;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.PI.Core;
using Dalvovo.Application.Services;
using VContainer;
using VContainer.Unity;
using Xunit;

namespace Dalvovo.Tests
{
    /// <summary>A product fitted with the Dragon8x8 cabin.</summary>
    public class Dragon8x8Tests : IDisposable
    {
        /// <summary>
        /// StartRecord is never set here; it is listed so Dispose zeroes it like the rest.
        /// </summary>
        private static readonly string[] Signals = { "Throttle", "Handbrake", "StartRecord", "Turret.Azimuth", "PanoramicCamera.Elevation" };
        private readonly World _world = new World();

        public void Dispose()
        {
            foreach (var signal in Signals) Board.Set(signal, 0f);
            _world.Dispose();
        }

        [Fact]
        public void InSimulationTheCabinBoardAndItsJsonAnglesReachTheActions()
        {
            _world.BehindLicence();
            var product = Path.Combine(_world.DataPath, "configuration/application/ProductInfo.xml");
            var xml = XDocument.Load(product);
            xml.Root.Element("InputControllerName").Value = "Dragon8x8";
            xml.Save(product);
            var app = _world.Boot().GetComponent<LifetimeScope>().Container;
            // Until's result fails the test if the orchestrator never reports ready.
            Assert.True(_world.Until(() => app.Resolve<IApplicationOrchestrator>().IsReady));
            var input = app.Resolve<IInputService>();

            input.SetExecutionMode(PIMode.SIMULATION);
            Board.Set("Throttle", 0.4f);
            Board.Set("Handbrake", 1f);
            Board.Set("Turret.Azimuth", 30f);
            Board.Set("PanoramicCamera.Elevation", -5f);
            // One frame lets the input service pick up the board values before the asserts.
            _world.Frames(1);

            Assert.Equal(0.4f, input.GetAxis(RewiredActions.Vehicle.Throttle), 4);
            Assert.True(input.GetButton(RewiredActions.Vehicle.HandBrake));
            Assert.False(input.GetButton(RewiredActions.Record.StartRecord));
            Assert.Equal(30f, input.GetAxis(RewiredActions.Dragon8x8.TurretAzimuth), 4);
            Assert.Equal(-5f, input.GetAxis(RewiredActions.Dragon8x8.PanoramicCameraElevation), 4);
            // The camera's azimuth action reads 0 because no board signal feeds it here, unlike
            // the elevation set to -5.
            Assert.Equal(0f, input.GetAxis(RewiredActions.Dragon8x8.PanoramicCameraAzimuth));
        }
    }
}
