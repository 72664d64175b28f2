/*
 * Drives the booted application end to end through the World harness. Each test builds a fresh
 * World and may rewrite data files under its DataPath or call BehindLicence before booting. It
 * then takes the container of the LifetimeScope on the booted object and resolves services from
 * it. Frames are advanced with Until, whose result is asserted true so that a condition that never
 * holds fails the test, or with Frames for a fixed count. Results are read from scene objects,
 * resolved services and the captured Logs, and `using` disposes the World at the end of each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.PI.Core;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Services.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using VContainer;
using VContainer.Unity;
using Xunit;

namespace Dalvovo.Tests
{
    public class ApplicationServicesTests
    {
        /// <summary>
        /// Every service a test checks comes from this container, so the test sees the instances
        /// the booted scene runs with.
        /// </summary>
        private static IObjectResolver Boot(World world) => world.Boot().GetComponent<LifetimeScope>().Container;

        [Fact]
        public void TheShippedStartStopsAtTheLicenceCheckAndShowsTheError()
        {
            using var world = new World();
            var app = Boot(world);

            Assert.True(world.Until(() => UnityEngine.Object.FindObjectsOfType<PopUp>().Length == 2));
            // FindIndex gives -1 for a missing message, so All(i >= 0) checks that all three were
            // logged. Comparing with the sorted copy checks their order: indices 3, 7, 12 pass,
            // while 3, 12, 7 fail. The indices are joined into the failure message.
            var order = new[] { "CSV processed", "Menu player enabled", "Licence check refused" }
                .Select(text => world.Logs.FindIndex(l => l.text.Contains(text))).ToList();
            Assert.True(order.All(i => i >= 0) && order.SequenceEqual(order.OrderBy(i => i)), string.Join(",", order));

            var licence = UnityEngine.Object.FindObjectsOfType<PopUp>().Single(p => p.message.text.Contains("Licence check refused"));
            // Clicking accept on the licence pop-up and running ten frames must destroy it; a
            // destroyed Unity object compares false. The other pop-up must stay, the orchestrator
            // must not be ready and no PILifetimeScope may exist.
            licence.accept.GetComponent<Button>().onClick.Invoke();
            world.Frames(10);

            Assert.False(licence);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PopUp>());
            Assert.False(app.Resolve<IApplicationOrchestrator>().IsReady);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PILifetimeScope>());
        }

        [Fact]
        public void AMutedMasterVolumeGivesTheMixersFloor()
        {
            using var world = new World();
            var product = Path.Combine(world.DataPath, "configuration/application/ProductInfo.xml");
            // ProductInfo.xml is rewritten before Boot so that the audio service reads a master
            // volume of 0. A mixer value of -80 dB, checked to three decimals, is what that volume
            // must give.
            File.WriteAllText(product, File.ReadAllText(product).Replace("<MasterVolume>1</MasterVolume>", "<MasterVolume>0</MasterVolume>"));
            var app = Boot(world);

            Assert.True(world.Until(() => app.Resolve<IAudioService>().IsServiceReady));
            Assert.True(((AudioMixer)AssetFiles.Load("Data/Audio/MasterMixer")).GetFloat("MasterVolume", out float decibels));
            Assert.Equal(-80f, decibels, 3);
        }

        private static LocalizedStringTMP Text(string key)
        {
            var go = new GameObject(key);
            go.AddComponent<TextMeshProUGUI>().text = "?";
            var localized = go.AddComponent<LocalizedStringTMP>();
            // The key goes into the private _keyOverride field by reflection. The "?" text shows
            // whether LocalizeTexts replaced it.
            typeof(LocalizedStringTMP).GetField("_keyOverride", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(localized, key);
            return localized;
        }

        [Theory]
        [InlineData("ES-ES", "Gestor de ejercicios")]
        [InlineData("EN-GB", "Training manager")]
        [InlineData("FR-FR", "pistart_tm")]
        public void ScreenTextsFollowTheApplicationLanguageAndShowUnknownKeys(string language, string expected)
        {
            using var world = new World();
            world.BehindLicence();
            world.SetApplicationInfo("Language", language);
            var app = Boot(world);
            Assert.True(world.Until(() => app.Resolve<IApplicationOrchestrator>().IsReady));

            var screen = new GameObject("Screen");
            Text("pistart_tm").transform.SetParent(screen.transform);
            Text("NO_SUCH_KEY").transform.SetParent(screen.transform);
            app.Resolve<ILocalizationService>().LocalizeTexts(screen);

            var texts = screen.GetComponentsInChildren<TMP_Text>().Select(t => t.text);
            Assert.Equal(new[] { expected, "NO_SUCH_KEY" }, texts);
        }

        [Fact]
        public void TheCsvIsMergedIntoTheDatabaseAndMissingTranslationsFallBackToTheKey()
        {
            using var world = new World();
            world.BehindLicence();
            var database = ScriptableObject.CreateInstance<LocalizationDatabase>();
            var kept = new LocalizationEntry { key = "KEPT", context = "old", translations = new System.Collections.Generic.List<LocalizedText>() };
            database.entries.Add(kept);
            database.entries.Add(new LocalizationEntry { key = "GONE", translations = new System.Collections.Generic.List<LocalizedText>() });
            // The header names ES-ES twice, which must log the duplicate warning. KEPT appears
            // twice and the later row's context and texts must win. The test expects exactly one
            // malformed row to be reported among the empty line and the row with an empty key.
            // SHORT has only a Spanish text.
            world.Write("configuration/localization/Localizations.csv",
                "key;context;ES-ES;EN-GB;ES-ES\nKEPT;new;Sí;Yes\n\n;;broken\nSHORT;only es;Corto\nKEPT;later;Luego;Later\n");
            // LoadCSVToScriptable finds the CSV through Application.dataPath, so the test points
            // it at the World's folder.
            UnityEngine.Application.dataPath = world.DataPath;

            var load = LocalizationsDataBaseBuilder.LoadCSVToScriptable(database).AsTask();
            Assert.True(world.Until(() => load.IsCompleted));

            // GONE is not in the CSV and must be removed, while KEPT must stay the same object,
            // updated in place.
            Assert.Equal(new[] { "KEPT", "SHORT" }, database.entries.Select(e => e.key));
            Assert.Same(kept, database.entries[0]);
            Assert.Equal(("later", "Luego|Later"), (kept.context, string.Join("|", kept.translations.Select(t => t.value))));
            Assert.True(world.Logged(LogType.Warning, "Duplicate language code: ES-ES"));
            Assert.True(world.Logged(LogType.Warning, "Found 1 malformed rows"));

            var service = new GameObject("Localization").AddComponent<LocalizationService>();
            typeof(LocalizationService).GetField("_localizationDDBB", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(service, database);
            // The lower-case "en-gb" is accepted and "kept" finds KEPT, so language codes and keys
            // are matched regardless of case. SHORT has no EN-GB text, so the lookup falls back to
            // the key and logs a warning. FR-FR is not a CSV column, so SetLanguage refuses it.
            Assert.True(service.SetLanguage("en-gb"));
            Assert.Equal(("Later", "SHORT"), (service.GetTranslation("kept"), service.GetTranslation("SHORT")));
            Assert.True(world.Logged(LogType.Warning, "Cannot find any translation with key: 'SHORT'"));
            Assert.False(service.SetLanguage("FR-FR"));
        }

        [Fact]
        public void VehicleLookupsReportUnknownVehiclesAndScreenCounts()
        {
            using var world = new World();
            world.BehindLicence();
            // The vehicle database is replaced with one that holds only CitroenC4, so any other id
            // is unknown.
            world.Write("Data/Vehicles/VehicleDatabase.asset.json",
                @"{ ""type"": ""Dalvovo.Application.Services.VehicleDatabase"", ""database"": { ""CitroenC4"": ""@Data/Vehicles/CitroenC4"" } }");
            var app = Boot(world);
            Assert.True(world.Until(() => app.Resolve<IApplicationOrchestrator>().IsReady));
            var vehicles = app.Resolve<IVehicleDatabaseService>();

            // CitroenC4 has a configuration for three screens but none for two, which gives null.
            // An unknown vehicle name must throw. Visual is not in the database, so both lookups
            // give null and log the error.
            Assert.Equal(3, vehicles.GetScreensConfiguration(3, "CitroenC4").screenConfigurations.Count);
            Assert.Null(vehicles.GetScreensConfiguration(2, "CitroenC4"));
            Assert.ThrowsAny<Exception>(() => vehicles.GetScreensConfiguration(1, "Bus"));
            Assert.Null(vehicles.GetVehicle(UserVehicles.Visual));
            Assert.Null(vehicles.GetComponentsUserVehicleIds(UserVehicles.Visual));
            Assert.True(world.Logged(LogType.Error, "No existe el vehículo con la clave Visual"));

            // Clearing the list that GetComponentsUserVehicleIds returned must leave the vehicle's
            // own list with its single entry, so the caller does not get that list itself.
            vehicles.GetComponentsUserVehicleIds(UserVehicles.CitroenC4).Clear();
            Assert.Single(vehicles.GetVehicle(UserVehicles.CitroenC4).ComponentUserVehicles);
        }
    }
}
