/*
 * Tests the boot sequence. Each test builds a disposable World, passes the licence step, boots,
 * and waits for the application orchestrator to report ready. It then checks which profile scope
 * exists. The default profile should give a PI scope that the flow manager uses as its current
 * resolver and that survives a scene load. "ps" should give a PS scope. "NONE", an unknown profile
 * or a missing configuration file should give neither, each with its expected log.
 */
using System.IO;
using System.Linq;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.PI.Core;
using Dalvovo.Application.PS.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using VContainer;
using VContainer.Unity;
using Xunit;

namespace Dalvovo.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootWithProfilePIOpensThePIScopeKeptAcrossSceneLoads()
        {
            using var world = new World();
            world.BehindLicence();
            // The later LoadScene("City") looks the scene up by name, so City has to be in this
            // build scene list.
            world.Write("BuildScenes.txt", "Assets/Scenes/Start.unity\nAssets/Scenes/City.unity\n");
            var boot = world.Boot();
            var app = boot.GetComponent<LifetimeScope>().Container;
            Assert.True(world.Until(() => app.Resolve<IApplicationOrchestrator>().IsReady));
            // The test lets one more frame pass after readiness before it looks for the scope.
            world.Frames(1);
            var pi = Object.FindObjectOfType<PILifetimeScope>();
            Assert.NotNull(pi);
            Assert.Null(Object.FindObjectOfType<PSLifetimeScope>());
            // The flow manager's current resolver must be the very container of the PI scope, not
            // just a container of the same type.
            Assert.Same(pi.Container, app.Resolve<IFlowManager>().CurrentIObjectResolver);

            SceneManager.LoadScene("City");
            world.Frames(1);
            // UnityEngine.Object converts to false once it is destroyed, so this checks that the
            // scope outlived the scene load.
            Assert.True(pi);
            // Objects kept across loads report the scene name "DontDestroyOnLoad".
            Assert.Equal("DontDestroyOnLoad", pi.gameObject.scene.name);
        }

        [Fact]
        public void BootWithProfilePSOpensThePSScope()
        {
            using var world = new World();
            world.BehindLicence();
            world.SetProfile("ps");
            world.Boot();
            world.Until(() => Object.FindObjectOfType<PSLifetimeScope>() != null);

            Assert.NotNull(Object.FindObjectOfType<PSLifetimeScope>());
            Assert.Null(Object.FindObjectOfType<PILifetimeScope>());
        }

        [Theory]
        [InlineData("NONE", null)]
        [InlineData("TABLET", "Invalid SimulationType: TABLET")]
        [InlineData(null, "Failed to load configuration file")]
        public void BootWithoutAProfileOpensNoScope(string profile, string logged)
        {
            using var world = new World();
            world.BehindLicence();
            // With a null profile the configuration file itself is deleted, which should log
            // "Failed to load configuration file".
            if (profile == null) world.Delete("configuration/application/ApplicationInfo.xml");
            else world.SetProfile(profile);
            var boot = world.Boot();
            Assert.True(world.Until(() => boot.GetComponent<LifetimeScope>().Container.Resolve<IApplicationOrchestrator>().IsReady));
            world.Frames(1);
            Assert.Null(Object.FindObjectOfType<PSLifetimeScope>());
            Assert.Null(Object.FindObjectOfType<PILifetimeScope>());
            // Any entry whose type is not LogType.Log counts here, so warnings count as well as
            // errors; "NONE" must produce none at all.
            if (logged != null)
                Assert.Contains(world.Logs, l => l.type != LogType.Log && l.text.Contains(logged));
            else
                Assert.DoesNotContain(world.Logs, l => l.type != LogType.Log);
        }
    }
}
