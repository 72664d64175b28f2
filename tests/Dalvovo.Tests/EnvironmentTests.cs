/*
 * Runs a PS station behind the licence check through a host session on the City scenery with the
 * Dragon8x8. It then checks how the session's day phase, weather and intensity, the environment
 * actions and direct EnvironmentService calls reach Enviro's clock and weather, the TVE
 * vegetation's snow, wetness and wind, and the road materials. HostSession prepares the world
 * before the session starts, so a prepare callback can rewrite the product file first, and Press
 * injects one Rewired action and lets two frames pass. Stop keeps asking the host to stop until
 * its scope is gone, and each test disposes its session's world.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.PS.Core;
using Dalvovo.Application.PS.Host.Core;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.Telematics;
using Enviro;
using JBooth.MicroVerseCore;
using Rewired;
using TheVisualEngine;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using VContainer;
using Xunit;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    /// <summary>
    /// A PS station behind the licence check running a host session with the instructor's day
    /// phase, weather and intensity, through the host scope.
    /// </summary>
    public sealed class HostSession : IDisposable
    {
        public readonly World World = new World();
        /// <summary>
        /// Set from RunPSSession's return value and used by Resolve, so services come from the host
        /// scope rather than the PS scope.
        /// </summary>
        public IObjectResolver Host;
        /// <summary>
        /// Telematics serial of the PS station, read once after the session starts and sent with
        /// every StopSession message.
        /// </summary>
        private readonly string _serial;

        /// <summary>
        /// Empty strings are the defaults for day phase, weather and intensity; prepare runs after
        /// the PS profile is set and before the session starts.
        /// </summary>
        public HostSession(string dayTime = "", string weather = "", string intensity = "", Action<World> prepare = null)
        {
            World.BehindLicence();
            World.SetProfile("PS");
            prepare?.Invoke(World);
            Host = World.RunPSSession(new SessionInfo { scenery = "City", vehicle = "Dragon8x8", durationType = "FREE", duration = "00", dayTime = dayTime, weatherType = weather, weatherIntensity = intensity });
            // The serial comes from the PS scope found in the scene, not from Host.
            _serial = Object.FindObjectOfType<PSLifetimeScope>().Container.Resolve<ITelematicService>().GetSerialNumber();
        }

        /// <summary>The instructor stops the session; the host scope closes.</summary>
        public void Stop()
        {
            int frame = 0;
            Assert.True(World.Until(() =>
            {
                // The counter rises on every check, so the stop message goes out on the first
                // check and then on every 25th (0, 25, 50 …) until no HostLifetimeScope remains;
                // Until's result fails the test if the scope never closes.
                if (frame++ % 25 == 0) World.SendSession(MessageType.StopSession, _serial, new SessionInfo());
                return Object.FindObjectOfType<HostLifetimeScope>() == null;
            }));
            World.Frames(2);
        }

        public T Resolve<T>() => Host.Resolve<T>();

        /// <summary>Presses the action as a device mapped to it would, for one frame.</summary>
        public void Press(int action)
        {
            // A hold of 0 followed by two frames, so by the time Press returns the action has been
            // handled, as every assert after it relies on.
            SimulatedInput.Press(action, 0f);
            World.Frames(2);
        }

        public void Dispose() => World.Dispose();
    }

    /// <summary>
    /// The environment of a host session: Enviro's clock and weather, the vegetation's snow,
    /// wetness and wind, the road materials, driven by the session and the environment actions.
    /// </summary>
    public class EnvironmentTests
    {
        private static EnviroManager Enviro => EnviroManager.instance;
        private static EnvironmentDatabaseScriptable Database => (EnvironmentDatabaseScriptable)AssetFiles.Load("Data/Environment/EnvironmentDatabase");
        private static EnviroWeatherType Asset(string name) => (EnviroWeatherType)AssetFiles.Load("Data/Environment/Weathers/" + name);
        private static EnvironmentFogEventScriptable Fog => (EnvironmentFogEventScriptable)Database.events[EnvironmentEventType.Fog];

        /// <summary>
        /// One entry per distinct first material: segments that share a mask share a material, so
        /// South and North count once.
        /// </summary>
        private static List<Material> RoadMaterials()
            => Object.FindObjectsOfType<RoadMaterialOverrideWrapper>().Select(w => w.meshRenderer.sharedMaterials[0]).Distinct().ToList();

        private static void AssertWeather(string asset, float snow, float wetness, float wind)
        {
            // Enviro's target weather is a clone of the asset, so its name carries the (Clone)
            // suffix; the three TVE values are compared exactly, with no tolerance.
            Assert.Equal(asset + "(Clone)", Enviro.Weather.targetWeatherType.name);
            Assert.Equal(snow, TVEManager.Instance.globalAtmoData.overlayIntensity);
            Assert.Equal(wetness, TVEManager.Instance.globalAtmoData.wetnessIntensity);
            Assert.Equal(wind, TVEManager.Instance.motionControl);
        }

        [Fact]
        public void TheEnvironmentStartsWithTheSessionsDayPhaseWeatherAndIntensity()
        {
            using var session = new HostSession("Night", "Snow", "Moderate");

            Assert.Equal((23, 0), (Enviro.Time.hours, Enviro.Time.minutes));
            // SnowModerate gives a snow overlay of 0.6, no wetness and wind 0.4, and Night starts
            // the clock at 23:00.
            AssertWeather("SnowModerate", 0.6f, 0f, 0.4f);
            Assert.NotNull(Enviro.GetComponentInChildren<TVEManager>());
            // No road carries the _WEAR_B keyword until the slippery road event is on.
            Assert.DoesNotContain(RoadMaterials(), m => m.IsKeywordEnabled("_WEAR_B"));
        }

        [Fact]
        public void ASessionWithTheFirstDayPhaseAndWeatherStillSetsThemOnEnviro()
        {
            // The first day phase and weather, Sunrise and Sunny, still reach Enviro: 07:00 and
            // Sunny with wind 0.2.
            using var session = new HostSession("Sunrise", "Sunny", "None");

            Assert.Equal((7, 0), (Enviro.Time.hours, Enviro.Time.minutes));
            AssertWeather("Sunny", 0f, 0f, 0.2f);
        }

        [Fact]
        public void TheDayPhaseActionsSetTheClockKeepTheDateAndTellTheSubscribers()
        {
            using var session = new HostSession("Day", "Cloudy", "None");
            var changes = new List<DayPhaseType>();
            session.Resolve<IEnvironmentService>().OnEnvironmentChanged += config => changes.Add(config.dayPhase);
            // A known clock is set first so the date can be checked unchanged after the phase
            // action.
            Enviro.Time.SetDateTime(0, 0, 12, 24, 6, 2026);

            session.Press(RewiredActions.Environment.DayPhaseSunset);
            // Sunset moves the clock to 19:30 and leaves the day, month and year as they were set.
            Assert.Equal((19, 30), (Enviro.Time.hours, Enviro.Time.minutes));
            Assert.Equal((24, 6, 2026), (Enviro.Time.days, Enviro.Time.months, Enviro.Time.years));

            session.Press(RewiredActions.Environment.DayPhaseNight);
            // The second Night is the current phase: it logs a warning and tells no subscriber, so
            // changes ends with three entries.
            session.Press(RewiredActions.Environment.DayPhaseNight);
            session.Press(RewiredActions.Environment.DayPhaseSunrise);
            Assert.Equal((7, 0), (Enviro.Time.hours, Enviro.Time.minutes));
            Assert.Equal(new[] { DayPhaseType.Sunset, DayPhaseType.Night, DayPhaseType.Sunrise }, changes);
            Assert.True(session.World.Logged(LogType.Warning, "Night is the current day phase"));
        }

        [Fact]
        public void TheWeatherActionsChangeEnviroAndTheVegetationWithTheWeathersFirstIntensity()
        {
            using var session = new HostSession("Day", "Sunny", "None");
            var service = (EnvironmentService)session.Resolve<IEnvironmentService>();
            EnvironmentConfig last = null;
            service.OnEnvironmentChanged += config => last = config;

            // A weather action takes the weather's first intensity: Rain becomes RainLow (wetness
            // 0.3, wind 0.3) and the subscribers get Rain with Low.
            session.Press(RewiredActions.Environment.Rainy);
            AssertWeather("RainLow", 0f, 0.3f, 0.3f);
            Assert.Equal((WeatherType.Rain, WeatherIntensityType.Low), (last.weather, last.weatherIntensity));
            session.Press(RewiredActions.Environment.Hail);
            // Hail adds a light snow overlay of 0.1 with the same wetness as light rain; Cloudy
            // then carries no intensity, so the event reports None.
            AssertWeather("HailLow", 0.1f, 0.3f, 0.4f);
            session.Press(RewiredActions.Environment.Cloudy);
            AssertWeather("Cloudy", 0f, 0f, 0.4f);
            Assert.Equal((WeatherType.Cloudy, WeatherIntensityType.None), (last.weather, last.weatherIntensity));

            // A direct call changes all three at once: 23:00 and SnowHigh, with full snow cover
            // and wind 0.7.
            service.ChangeEnvironment(new EnvironmentConfig { dayPhase = DayPhaseType.Night, weather = WeatherType.Snow, weatherIntensity = WeatherIntensityType.High });
            Assert.Equal(23, Enviro.Time.hours);
            AssertWeather("SnowHigh", 1f, 0f, 0.7f);
            Assert.Same(service, session.Resolve<IEnvironmentService>());
        }

        [Fact]
        public void TheIntensityActionsStepThroughTheIntensitiesTheWeatherAllows()
        {
            using var session = new HostSession("Day", "Rain", "Low");

            // Each Up moves one intensity: Low to Moderate (wetness 0.6, wind 0.5), then Moderate
            // to High (1, 0.8).
            session.Press(RewiredActions.Environment.WeatherIntensityUp);
            AssertWeather("RainModerate", 0f, 0.6f, 0.5f);
            session.Press(RewiredActions.Environment.WeatherIntensityUp);
            AssertWeather("RainHigh", 0f, 1f, 0.8f);
            // A third Up would reach None; Rain refuses it with a warning and stays at RainHigh.
            session.Press(RewiredActions.Environment.WeatherIntensityUp);
            AssertWeather("RainHigh", 0f, 1f, 0.8f);
            Assert.True(session.World.Logged(LogType.Warning, "None is not available for WeatherIntensityType"));
            // Three Downs from High pass through Moderate to Low; the third cannot go lower and
            // the weather stays RainLow.
            session.Press(RewiredActions.Environment.WeatherIntensityDown);
            session.Press(RewiredActions.Environment.WeatherIntensityDown);
            session.Press(RewiredActions.Environment.WeatherIntensityDown);
            AssertWeather("RainLow", 0f, 0.3f, 0.3f);

            session.Press(RewiredActions.Environment.Sunny);
            // Sunny allows only None; Down from None would reach High, which is refused with a
            // warning.
            session.Press(RewiredActions.Environment.WeatherIntensityDown);
            AssertWeather("Sunny", 0f, 0f, 0.2f);
            Assert.True(session.World.Logged(LogType.Warning, "High is not available for WeatherIntensityType"));
        }

        [Fact]
        public void FogAndTheSlipperyRoadToggleAndRefuseEachOther()
        {
            using var session = new HostSession("Day", "Rain", "Moderate");
            var original = Asset("RainModerate").fogOverride;
            var weather = Enviro.Weather.targetWeatherType;

            // Fog swaps the weather instance's fog override for the fog event's.
            session.Press(RewiredActions.Environment.Fog);
            Assert.Same(Fog.fogOverride, weather.fogOverride);
            // The slippery road is refused while fog is on: no road gains _WEAR_B and a warning is
            // logged.
            session.Press(RewiredActions.Environment.SlipperyRoad);
            Assert.DoesNotContain(RoadMaterials(), m => m.IsKeywordEnabled("_WEAR_B"));
            Assert.True(session.World.Logged(LogType.Warning, "Not due compatibility with current events"));

            // A second Fog press turns fog off and restores the asset's own override on the same
            // instance.
            session.Press(RewiredActions.Environment.Fog);
            Assert.Same(original, weather.fogOverride);
            session.Press(RewiredActions.Environment.SlipperyRoad);
            // With fog off the slippery road is accepted and marks both distinct road materials
            // with _WEAR_B; fog is then refused in turn.
            Assert.Equal(2, RoadMaterials().Count);
            Assert.All(RoadMaterials(), m => Assert.True(m.IsKeywordEnabled("_WEAR_B")));
            session.Press(RewiredActions.Environment.Fog);
            Assert.Same(original, weather.fogOverride);

            session.Press(RewiredActions.Environment.SlipperyRoad);
            Assert.All(RoadMaterials(), m => Assert.False(m.IsKeywordEnabled("_WEAR_B")));
            session.Press(RewiredActions.Environment.Aquaplanning);
            // With the slippery road off and Aquaplanning pressed, fog is accepted again.
            session.Press(RewiredActions.Environment.Fog);
            Assert.Same(Fog.fogOverride, weather.fogOverride);
        }

        [Fact]
        public void StoppingTheSessionRemovesTheActiveEventsAndTheEnviroManager()
        {
            using var session = new HostSession("Day", "Snow", "Low");
            session.Press(RewiredActions.Environment.Fog);
            var weather = Enviro.Weather.targetWeatherType;
            Assert.Same(Fog.fogOverride, weather.fogOverride);

            session.Stop();

            // The weather instance captured while fog was on has its asset's override back, so
            // stopping removes the active events; the manager singleton is gone as well.
            Assert.Same(Asset("SnowLow").fogOverride, weather.fogOverride);
            Assert.Null(EnviroManager.instance);
        }

        [Fact]
        public void AnEnvironmentTheProductDoesNotOfferIsRefused()
        {
            // The callback runs before the session starts and removes Night, Snow and Fog from the
            // product's availability lists; the session itself starts with Day and Rain, which
            // stay.
            using var session = new HostSession("Day", "Rain", "Low", world =>
            {
                var path = System.IO.Path.Combine(world.DataPath, "configuration/application/ProductInfo.xml");
                var xml = System.Xml.Linq.XDocument.Load(path);
                var availability = xml.Root.Element("EnvironmentAvailability");
                availability.Element("DayPhases").Elements().Single(e => e.Value == "Night").Remove();
                availability.Element("Weathers").Elements().Single(e => e.Value == "Snow").Remove();
                availability.Element("EnvironmentEvents").Elements().Single(e => e.Value == "Fog").Remove();
                xml.Save(path);
            });
            var weather = Enviro.Weather.targetWeatherType;
            var fog = weather.fogOverride;

            session.Press(RewiredActions.Environment.DayPhaseNight);
            session.Press(RewiredActions.Environment.Snow);
            session.Press(RewiredActions.Environment.Fog);

            // Day keeps the clock at 12, so the refused Night action changed nothing, and neither
            // the weather instance nor its fog override was replaced.
            Assert.Equal(12, Enviro.Time.hours);
            Assert.Same(weather, Enviro.Weather.targetWeatherType);
            Assert.Same(fog, weather.fogOverride);
            Assert.True(session.World.Logged(LogType.Warning, "Night is not available for DayPhase"));
            Assert.True(session.World.Logged(LogType.Warning, "Snow is not available for WeatherType"));
            Assert.True(session.World.Logged(LogType.Warning, "Fog is not available for EnvironmentEventType"));
        }

        [Fact]
        public void EachRoadMaskHasOneMaterialAndEachSegmentItsTiling()
        {
            using var session = new HostSession("Day", "Sunny", "None");
            var roads = Object.FindObjectOfType<RoadSystem>();
            var segments = roads.GetComponentsInChildren<RoadMaterialOverrideWrapper>();
            Material Slot(string name) => segments.Single(s => s.name == name).meshRenderer.sharedMaterials[0];

            // Two material instances for the road system: one shared by South and North, and one
            // of Crossing's own, which takes the segment's mask texture as _Mask.
            Assert.Equal(2, roads.materialInstances.Count);
            Assert.Same(Slot("South"), Slot("North"));
            Assert.NotSame(Slot("South"), Slot("Crossing"));
            Assert.Same(segments.Single(s => s.name == "Crossing").maskTexture, Slot("Crossing").GetTexture("_Mask"));
            Assert.Equal(HideFlags.DontSave, Slot("South").hideFlags);
            Assert.Equal("MicroVerse/Road", Slot("South").shader.name);

            var block = new MaterialPropertyBlock();
            // Tiling stays per segment in submesh 0's property block rather than in the shared
            // material.
            segments.Single(s => s.name == "East").meshRenderer.GetPropertyBlock(block, 0);
            // _ST vectors hold tiling in x and y and offset in z and w: East tiles 4 by 1 and is
            // offset by 0.5 and 0.25, on both the base and detail maps.
            Assert.Equal(new Vector4(4, 1, 0.5f, 0.25f), block.GetVector("_BaseMap_ST"));
            Assert.Equal(new Vector4(4, 1, 0.5f, 0.25f), block.GetVector("_DetailMap_ST"));
        }
    }
}
