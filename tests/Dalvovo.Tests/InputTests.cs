/*
 * Checks how cabin board values reach Rewired actions through the input service, built in a small
 * VContainer graph with the product manager, the Babel service and its controller factory, and a
 * Rewired input service on a new game object. The constructor boots the engine loop on the world's
 * data path, builds the container, then initializes the Babel service before it resolves and
 * initializes the input service. Each test writes board channels, switches execution mode and
 * advances frames through the world before it reads axes, buttons or subscription events.
 */
using System;
using System.Collections.Generic;
using CabinBoard;
using Dalvovo.Application.Managers.Product;
using Dalvovo.Application.PI.Core;
using Dalvovo.Application.Services;
using Rewired;
using UnityEngine;
using VContainer;
using VContainer.Unity;
using Xunit;

namespace Dalvovo.Tests
{
    /// <summary>The input service as the application services installer registers it.</summary>
    public class InputTests : IDisposable
    {
        private readonly World _world = new World();
        private readonly IInputService _input;

        public InputTests()
        {
            EngineLoop.Boot(_world.DataPath);
            var builder = new ContainerBuilder();
            builder.Register<ProductManager>(Lifetime.Singleton).As<IProductManager>();
            builder.Register<BabelService>(Lifetime.Singleton).AsImplementedInterfaces();
            builder.Register<BabelControllerForRewiredFactory>(Lifetime.Singleton);
            builder.RegisterComponentOnNewGameObject<RewiredInputService>(Lifetime.Singleton).AsImplementedInterfaces();
            var container = builder.Build();
            container.Resolve<IBabelService>().InitializeService();
            _input = container.Resolve<IInputService>();
            _input.InitializeService();
        }

        public void Dispose()
        {
            // Board is set through static calls, so its channels are not tied to this test's
            // world; zeroing both here keeps the next test from starting with a leftover throttle
            // or handbrake.
            Board.Set("Throttle", 0f);
            Board.Set("Handbrake", 0f);
            _world.Dispose();
        }

        [Fact]
        public void InSimulationTheCabinThrottleReachesTheThrottleAction()
        {
            Board.Set("Throttle", 0.7f);
            _world.Frames(1);
            // One frame after the board moves, the throttle action still reads zero, because the
            // service is not yet in simulation mode.
            Assert.Equal(0f, _input.GetAxis(RewiredActions.Vehicle.Throttle));

            _input.SetExecutionMode(PIMode.SIMULATION);
            _world.Frames(1);
            Assert.Equal(0.7f, _input.GetAxis(RewiredActions.Vehicle.Throttle), 4);
        }

        [Fact]
        public void SubscriptionsGetTheEventsOfTheCurrentPlayerOnly()
        {
            var events = new List<string>();
            _input.SubscribeButtonPressed(_ => events.Add("pressed"), RewiredActions.Vehicle.HandBrake);
            _input.SubscribeButtonReleased(_ => events.Add("released"), RewiredActions.Vehicle.HandBrake);
            _input.SubscribeAxis(_ => events.Add("axis"), RewiredActions.Vehicle.Throttle);

            _input.SetExecutionMode(PIMode.SIMULATION);
            Board.Set("Handbrake", 1f);
            _world.Frames(2);
            Board.Set("Handbrake", 0f);
            Board.Set("Throttle", 0.5f);
            _world.Frames(2);
            Board.Set("Handbrake", 1f);
            _world.Frames(1);
            // Traced: handbrake at 1 for two frames gives one pressed; handbrake 0 with throttle
            // 0.5 for two frames gives released and one axis event per frame; handbrake 1 for one
            // more frame gives pressed and, with throttle still 0.5, another axis.
            Assert.Equal(new[] { "pressed", "released", "axis", "axis", "pressed", "axis" }, events);

            // The cabin player's release and idle throttle after the switch reach no subscriber.
            events.Clear();
            _input.SetExecutionMode(PIMode.TM);
            _world.Frames(2);
            Assert.Empty(events);
        }

        [Fact]
        public void SwitchingModeSwitchesThePlayer()
        {
            _input.SetExecutionMode(PIMode.SIMULATION);
            Board.Set("Throttle", 0.6f);
            _world.Frames(1);
            Assert.Equal(0.6f, _input.GetAxis(RewiredActions.Vehicle.Throttle), 4);

            _input.SetExecutionMode(PIMode.TM);
            SimulatedInput.Press(RewiredActions.TrainingManager.SelectElement, 0.1f);
            _world.Frames(1);
            // In TM mode the vehicle throttle reads zero although the board still holds 0.6, while
            // the simulated training-manager press shows as button down.
            Assert.Equal(0f, _input.GetAxis(RewiredActions.Vehicle.Throttle));
            Assert.True(_input.GetButtonDown(RewiredActions.TrainingManager.SelectElement));

            _input.SetExecutionMode(PIMode.SIMULATION);
            _world.Frames(1);
            // The board is not written again, so 0.6 comes back only from switching the player
            // back.
            Assert.Equal(0.6f, _input.GetAxis(RewiredActions.Vehicle.Throttle), 4);
        }
    }
}
