/*
 * Tests the traffic of a host session and the vehicle factory that fills its pool. Helpers find
 * every pooled car under the TrafficManager, inactive ones included. They also read a light's
 * lamps from the car's light descriptor, read light values from material slot 1 of the body
 * renderer, and briefly set a waypoint's event data to trigger waypoint actions. Session tests
 * cover the pool, day-phase lights, waypoint actions, hazard lights, the reset cooldown and
 * shutdown. Factory tests load a database asset written as JSON and check pool shares, colour
 * draws and the 100 % rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using Gley.TrafficSystem.Internal;
using Gley.UrbanSystem.Internal;
using Unity.Netcode;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    /// <summary>Counts the times its object is taken off (disabled).</summary>
    public class DisableCounter : MonoBehaviour
    {
        /// <summary>
        /// OnDisable runs each time the car's GameObject is deactivated, so this counts how often a
        /// car is taken off the road.
        /// </summary>
        public int Disabled;
        private void OnDisable() => Disabled++;
    }

    /// <summary>
    /// The traffic of a host session: its pool of cars from the traffic vehicle database, their
    /// lights by day phase, the scenery's waypoint actions and the reset action.
    /// </summary>
    public class TrafficTests
    {
        /// <summary>
        /// Both calls pass true to include inactive objects, so the result is the whole pool,
        /// parked cars included.
        /// </summary>
        private static TrafficVehicleComponentWrapper[] Cars()
            => Object.FindObjectOfType<TrafficManager>(true).GetComponentsInChildren<TrafficVehicleComponentWrapper>(true);

        /// <summary>
        /// Uses activeSelf, the car's own flag, so only cars on the road are counted whatever their
        /// parents' state.
        /// </summary>
        private static List<TrafficVehicleComponentWrapper> Active() => Cars().Where(c => c.gameObject.activeSelf).ToList();

        /// <summary>The lamps of one light of a car (in its light descriptor).</summary>
        private static List<Light> Lamps(Component car, VehicleLightType type)
            => car.GetComponentInChildren<VehicleLightDescriptor>(true).lightEntries[type];

        /// <summary>
        /// On only when every lamp of that light is enabled; an empty lamp list would count as on.
        /// </summary>
        private static bool On(Component car, VehicleLightType type) => Lamps(car, type).All(l => l.enabled);

        /// <summary>The value of a light in the car's lights material slot.</summary>
        private static float Emission(Component car, string property)
        {
            var body = car.transform.Find("Body").GetComponent<MeshRenderer>();
            var block = new MaterialPropertyBlock();
            body.GetPropertyBlock(block, 1);
            return block.GetFloat(property);
        }

        /// <summary>
        /// Tags the waypoint the car heads to with the data, as the scenery's road does, until the
        /// condition holds; then the waypoint has its own data again.
        /// </summary>
        private static bool AtNextWaypoint(HostSession session, Gley.TrafficSystem.VehicleComponent car, string data, Func<bool> condition)
        {
            // The first known waypoint is the one the car is heading to; its index selects the
            // manager's waypoint.
            var waypoint = Object.FindObjectOfType<TrafficManager>().waypoints[car.MovementInfo.KnownWaypoints[0]];
            var own = waypoint.eventData;
            waypoint.eventData = data;
            bool held = session.World.Until(condition, 200);
            // The waypoint's own data is put back whether or not the condition held, so later cars
            // passing it are not affected.
            waypoint.eventData = own;
            return held;
        }

        [Fact]
        public void ThePoolHasTheConfiguredCarsAsTheHostsNetworkObjectsInTheDatabasesColoursWithTheDensitysShareOnTheRoad()
        {
            using var session = new HostSession("Day", "Sunny", "None");
            var colours = new[] { new Color(0.95f, 0.95f, 0.95f), new Color(0.6f, 0.05f, 0.05f), new Color(0.1f, 0.15f, 0.4f) };

            var cars = Cars();
            Assert.Equal(10, cars.Length);
            Assert.All(cars, car => Assert.StartsWith("KiaNiro", car.name));
            Assert.All(cars, car =>
            {
                var networkObject = car.GetComponent<NetworkObject>();
                // Each car must be the NetworkObject registered as spawned under its id and owned
                // by the server client, meaning the host spawned it.
                Assert.Same(networkObject, NetworkManager.Singleton.SpawnManager.SpawnedObjects[networkObject.NetworkObjectId]);
                Assert.Equal(NetworkManager.ServerClientId, networkObject.OwnerClientId);
            });
            Assert.Equal(5, Active().Count);
            Assert.All(cars, car =>
            {
                // Each car's colour is one of the database colours and is also written as
                // _BaseColor in body slot 0.
                Assert.Contains(car.VehicleColor, colours);
                var block = new MaterialPropertyBlock();
                car.transform.Find("Body").GetComponent<MeshRenderer>().GetPropertyBlock(block, 0);
                Assert.Equal(car.VehicleColor, block.GetColor("_BaseColor"));
            });
            // 50 km/h ÷ 3.6 ≈ 13.889 m/s, checked to three decimals.
            Assert.All(Active(), car => Assert.Equal(50f / 3.6f, car.GetCurrentSpeedMS(), 3));
        }

        [Fact]
        public void TheCarsLightsGoOnAtNightAndOffByDay()
        {
            using var session = new HostSession("Day", "Sunny", "None");
            Assert.All(Cars(), car => Assert.False(On(car, VehicleLightType.Beams)));

            // Night must switch on beams and position lights on every pooled car; the shader value
            // is checked only on active cars.
            session.Press(RewiredActions.Environment.DayPhaseNight);
            Assert.All(Cars(), car =>
            {
                Assert.True(On(car, VehicleLightType.Beams));
                Assert.True(On(car, VehicleLightType.Position));
            });
            Assert.All(Active(), car => Assert.Equal(1f, Emission(car, "_Beams")));

            // Sunrise keeps the beams on. Day then turns them off and sets the position emission
            // to 0.
            session.Press(RewiredActions.Environment.DayPhaseSunrise);
            Assert.All(Cars(), car => Assert.True(On(car, VehicleLightType.Beams)));
            session.Press(RewiredActions.Environment.DayPhaseDay);
            Assert.All(Cars(), car => Assert.False(On(car, VehicleLightType.Beams)));
            Assert.All(Active(), car => Assert.Equal(0f, Emission(car, "_Position")));
            // Going from Night to Sunset must switch the position lights off.
            session.Press(RewiredActions.Environment.DayPhaseNight);
            session.Press(RewiredActions.Environment.DayPhaseSunset);
            Assert.All(Cars(), car => Assert.False(On(car, VehicleLightType.Position)));
        }

        [Fact]
        public void TheWaypointActionsSwitchLightsAndBlinkersAndStopAndRemoveCars()
        {
            using var session = new HostSession("Day", "Sunny", "None");
            var cars = Active();

            // Each action uses a different active car so that one action's lights do not carry
            // over to the next. LightsOn must turn on the position lights as well as the beams.
            Assert.True(AtNextWaypoint(session, cars[0], "LightsOn", () => On(cars[0], VehicleLightType.Beams)));
            Assert.True(On(cars[0], VehicleLightType.Position));
            Assert.True(AtNextWaypoint(session, cars[0], "LightsOff", () => !On(cars[0], VehicleLightType.Beams)));

            Assert.True(AtNextWaypoint(session, cars[1], "ForceRBlink", () => On(cars[1], VehicleLightType.BlinkRight)));
            Assert.Equal(1f, Emission(cars[1], "_RBlinker"));
            // Forcing the left blinker must clear the right one.
            Assert.True(AtNextWaypoint(session, cars[1], "ForceLBlink", () => On(cars[1], VehicleLightType.BlinkLeft)));
            Assert.False(On(cars[1], VehicleLightType.BlinkRight));

            // Stop sets the car's speed correction to 0. After two frames to settle, the car must
            // not move over 50 frames and must read 0 m/s.
            Assert.True(AtNextWaypoint(session, cars[2], "Stop", () => cars[2].MovementInfo.MaxSpeedCorrection == 0f));
            session.World.Frames(2);
            var stopped = cars[2].transform.position;
            session.World.Frames(50);
            Assert.Equal(stopped, cars[2].transform.position);
            Assert.Equal(0f, cars[2].GetCurrentSpeedMS());

            var counter = cars[3].gameObject.AddComponent<DisableCounter>();
            // Remove must disable the car exactly once, yet five cars stay active, so another car
            // takes its place.
            Assert.True(AtNextWaypoint(session, cars[3], "Remove", () => counter.Disabled == 1));
            Assert.Equal(5, Active().Count);
        }

        [Fact]
        public void TheHazardLightsGoOnAndOffAndTheTurnStopEndsThem()
        {
            using var session = new HostSession("Day", "Sunny", "None");
            var car = Active()[0];

            // Hazard start and stop switch both the Warning lamps and the _Warning value; a plain
            // Stop blink must end the hazard too.
            car.SetBlinker(BlinkType.StartHazard);
            Assert.True(On(car, VehicleLightType.Warning));
            Assert.Equal(1f, Emission(car, "_Warning"));
            car.SetBlinker(BlinkType.StopHazard);
            Assert.False(On(car, VehicleLightType.Warning));
            Assert.Equal(0f, Emission(car, "_Warning"));

            car.SetBlinker(BlinkType.StartHazard);
            car.SetBlinker(BlinkType.Stop);
            Assert.False(On(car, VehicleLightType.Warning));
        }

        [Fact]
        public void TheResetActionTakesEveryCarOffTheRoadOnceInItsCooldown()
        {
            using var session = new HostSession("Day", "Sunny", "None");
            // One counter for each of the five active cars.
            var counters = Active().Select(car => car.gameObject.AddComponent<DisableCounter>()).ToList();

            // A reset must take every active car off once, and the road must be back to five cars
            // straight away.
            session.Press(RewiredActions.Traffic.ResetTraffic);
            Assert.All(counters, c => Assert.Equal(1, c.Disabled));
            Assert.Equal(5, Active().Count);

            // 100 frames later the cooldown still holds, so a second press changes no counter.
            session.World.Frames(100);
            session.Press(RewiredActions.Traffic.ResetTraffic);
            Assert.All(counters, c => Assert.Equal(1, c.Disabled));

            // At 160 frames a press works again. The active cars may now be different ones, so
            // counters are added where missing and each must rise by exactly one.
            session.World.Frames(60);
            var active = Active().Select(car => car.GetComponent<DisableCounter>() ?? car.gameObject.AddComponent<DisableCounter>()).ToList();
            var before = active.Select(c => c.Disabled).ToList();
            session.Press(RewiredActions.Traffic.ResetTraffic);
            Assert.Equal(before.Select(d => d + 1), active.Select(c => c.Disabled));
        }

        [Fact]
        public void StoppingTheSessionRemovesTheCarsAndStopsTheTraffic()
        {
            using var session = new HostSession("Day", "Sunny", "None");
            Assert.NotEmpty(Cars());

            // Stopping must destroy every car and the manager, deinitialise the traffic API, and
            // log no error naming TrafficService.
            session.Stop();

            Assert.Empty(Object.FindObjectsOfType<TrafficVehicleComponentWrapper>(true));
            Assert.Empty(Object.FindObjectsOfType<TrafficManager>(true));
            Assert.False(Gley.TrafficSystem.API.IsInitialized());
            Assert.DoesNotContain(session.World.Logs, l => l.type == LogType.Error && l.text.Contains(nameof(TrafficService)));
        }
    }

    /// <summary>
    /// The traffic vehicle database's rules: the vehicle and colour shares must each make 100 %,
    /// each vehicle gets its share of the pool, and each car's colour is drawn by the colour shares.
    /// </summary>
    public class TrafficVehicleFactoryTests
    {
        /// <summary>
        /// Boots the engine, writes a database asset of the given vehicles under Data/Traffic, and
        /// loads it back.
        /// </summary>
        private static TrafficVehicleDatabase Database(World world, string name, string vehicles)
        {
            EngineLoop.Boot(world.DataPath);
            world.Write($"Data/Traffic/{name}.asset.json", @"{ ""type"": ""Dalvovo.Application.PS.Services.TrafficVehicleDatabase"", ""_trafficVehicles"": { " + vehicles + " } }");
            return (TrafficVehicleDatabase)AssetFiles.Load("Data/Traffic/" + name);
        }

        /// <summary>
        /// One vehicle entry: its id as the key, the KiaNiro prefab, its pool share, and colour
        /// options, each with an RGB array and a share.
        /// </summary>
        private static string Vehicle(string id, int percent, params (string rgb, int percent)[] colours)
            => $@"""{id}"": {{ ""_vehiclePrefab"": ""@Prefabs/Traffic/KiaNiro"", ""_percent"": {percent}, ""_colorOptions"": [ "
               + string.Join(", ", colours.Select(c => $@"{{ ""_color"": [ {c.rgb} ], ""_percent"": {c.percent} }}")) + " ] }";

        [Fact]
        public void EachVehicleGetsItsRoundedShareOfThePoolInTheDatabasesOrder()
        {
            using var world = new World();
            // Pool of 7 with shares 60/40: 4.2 rounds to 4 red and 2.8 to 3 blue. Vehicles come in
            // database order, and the eighth call returns null because the pool is used up.
            var database = Database(world, "Shares", Vehicle("KiaNiro", 60, ("1, 0, 0", 100)) + ", " + Vehicle("1", 40, ("0, 0, 1", 100)));
            var factory = new TrafficVehicleFactory(database, 7);

            var colours = Enumerable.Range(0, 8).Select(_ => factory.GetNextVehicle()?.color).ToList();

            Assert.Equal(Enumerable.Repeat<Color?>(Color.red, 4).Concat(Enumerable.Repeat<Color?>(Color.blue, 3)).Append(null), colours);

            // Halves of an odd pool both round up: the last vehicle gives one back.
            var halves = new TrafficVehicleFactory(Database(world, "Halves", Vehicle("KiaNiro", 50, ("1, 0, 0", 100)) + ", " + Vehicle("1", 50, ("0, 0, 1", 100))), 7);
            // 3.5 rounds to 4 for both, making 8, so blue gets 3 and the sequence matches the
            // 60/40 case.
            colours = Enumerable.Range(0, 8).Select(_ => halves.GetNextVehicle()?.color).ToList();
            Assert.Equal(Enumerable.Repeat<Color?>(Color.red, 4).Concat(Enumerable.Repeat<Color?>(Color.blue, 3)).Append(null), colours);
        }

        [Fact]
        public void TheColoursAreDrawnByTheirShares()
        {
            using var world = new World();
            var database = Database(world, "Colours", Vehicle("KiaNiro", 100, ("1, 0, 0", 70), ("0, 1, 0", 20), ("0, 0, 1", 10)));
            // 2000 draws at 70/20/10 should give about 1400/400/200. The ranges allow ±100, ±80
            // and ±60, and a 2001st call returns null.
            var factory = new TrafficVehicleFactory(database, 2000);

            var colours = Enumerable.Range(0, 2000).Select(_ => factory.GetNextVehicle().color).ToList();

            Assert.InRange(colours.Count(c => c == Color.red), 1300, 1500);
            Assert.InRange(colours.Count(c => c == Color.green), 320, 480);
            Assert.InRange(colours.Count(c => c == Color.blue), 140, 260);
            Assert.Null(factory.GetNextVehicle());
        }

        [Fact]
        public void SharesThatDoNotMakeAHundredAreRefused()
        {
            using var world = new World();
            // Vehicle shares of 90 and colour shares of 60 + 30 = 90 must each make the
            // constructor throw InvalidOperationException; the colour error names the vehicle.
            var vehicles = Database(world, "Vehicles", Vehicle("KiaNiro", 90, ("1, 1, 1", 100)));
            var colours = Database(world, "ColourShares", Vehicle("KiaNiro", 100, ("1, 1, 1", 60), ("0, 0, 0", 30)));

            Assert.Contains("Vehicle percentage total is 90%", Assert.Throws<InvalidOperationException>(() => new TrafficVehicleFactory(vehicles, 10)).Message);
            Assert.Contains("Color percentage total in vehicle 'KiaNiro' is 90%", Assert.Throws<InvalidOperationException>(() => new TrafficVehicleFactory(colours, 10)).Message);
        }
    }
}
