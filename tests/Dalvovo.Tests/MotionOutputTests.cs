using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using VehiclePhysics;
using Xunit;

namespace Dalvovo.Tests
{
    /// <summary>The motion platform output of a vehicle, received as the platform receives it.</summary>
    public class MotionOutputTests
    {
        private static float[] Floats(byte[] bytes, params int[] indexes)
            => Array.ConvertAll(indexes, i => BitConverter.ToSingle(bytes, i * 4));

        [Fact]
        public void EachFixedStepSendsTheVehicleAccelerationInGAndItsTurnRates()
        {
            using var world = new World();
            EngineLoop.Boot(world.DataPath);
            using var platform = new UdpClient(new IPEndPoint(IPAddress.Loopback, VPCxcOutput.defaultPort)) { Client = { ReceiveTimeout = 2000 } };
            var car = new GameObject("Car");
            car.SetActive(false);
            var body = car.AddComponent<Rigidbody>();
            car.AddComponent<VehicleBase>();
            car.AddComponent<VPCxcOutput>().sendAngularData = true;
            car.SetActive(true);

            // Speeding up by 4.9 m/s² forward and turning at 0.2 rad/s.
            body.angularVelocity = new Vector3(0f, 0.2f, 0f);
            for (int step = 1; step <= 3; step++)
            {
                body.velocity = new Vector3(0f, 0f, 4.9f * Time.fixedDeltaTime * step);
                world.Frames(1);
            }
            byte[] last = null;
            while (platform.Available > 0 || last == null)
            {
                IPEndPoint from = null;
                last = platform.Receive(ref from);
                Assert.Equal(VPCxcOutput.defaultPort + 20, from.Port);
            }

            Assert.Equal(24, last.Length);
            var data = Floats(last, 0, 1, 2, 3, 4, 5);
            Assert.Equal(-0.4997f, data[0], 3);
            Assert.Equal(new[] { 0f, 0f, 0.2f, 0f, 0f }, data[1..]);

            car.GetComponent<VPCxcOutput>().enabled = false;
        }
    }
}
