/*
 * Two engine tests. The first makes one scene active, loads two more additively, and checks that
 * the scene cleaner unloads only the additive ones. The second builds a three-camera rig from a
 * prefab description with a 180-degree total field of view. It then checks how SetupCameras splits
 * the screen width, the yaw and the field of view among the cameras.
 */
using Dalvovo.Application.Hook.Scenery;
using Dalvovo.Application.PS.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Dalvovo.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void SceneCleanerUnloadsEveryLoadedSceneButTheActiveOne()
        {
            using var world = new World();
            world.Write("BuildScenes.txt", "Assets/Scenes/Start.unity\nAssets/Scenes/City.unity\nAssets/Scenes/City_lighting.unity\n");
            EngineLoop.Boot(world.DataPath);
            // The single-mode load makes Start the active scene, and the two additive loads after
            // it leave the active scene unchanged.
            SceneManager.LoadScene("Start");
            SceneManager.LoadScene("City", LoadSceneMode.Additive);
            SceneManager.LoadScene("City_lighting", LoadSceneMode.Additive);

            SceneCleaner.UnloadAllAdditiveScenes();
            // The test lets one frame pass before it checks isLoaded on the unloaded scenes.
            world.Frames(1);

            Assert.Equal("Start", SceneManager.GetActiveScene().name);
            Assert.False(SceneManager.GetSceneByName("City").isLoaded);
            Assert.False(SceneManager.GetSceneByName("City_lighting").isLoaded);
        }

        [Fact]
        public void TheHumanEyeRigSharesItsFieldOfViewAndTheDisplayAmongItsCameras()
        {
            using var world = new World();
            EngineLoop.Boot(world.DataPath);
            // The rig's camera list refers to its children by "#Name", in the order Left, Main,
            // Right.
            world.Write("Rig.prefab.json", @"{ ""name"": ""Rig"",
                ""components"": [ { ""type"": ""Dalvovo.Application.PS.Services.HumanEyeCameraRig"", ""_totalFOV"": 180,
                    ""_cameras"": [ { ""role"": ""Left"", ""camera"": ""#Left"" }, { ""role"": ""Main"", ""camera"": ""#Main"" },
                                    { ""role"": ""Right"", ""camera"": ""#Right"" } ] } ],
                ""children"": [ { ""name"": ""Left"", ""components"": [ { ""type"": ""UnityEngine.Camera"" } ] },
                                { ""name"": ""Main"", ""components"": [ { ""type"": ""UnityEngine.Camera"" } ] },
                                { ""name"": ""Right"", ""components"": [ { ""type"": ""UnityEngine.Camera"" } ] } ] }");
            var rig = Object.Instantiate((GameObject)AssetFiles.Load("Rig")).GetComponent<HumanEyeCameraRig>();

            rig.SetupCameras();

            var right = rig.transform.Find("Right").GetComponent<Camera>();
            // Three cameras share the width equally: each viewport is 1/3 wide, so Right, the
            // third, starts at x = 2/3.
            Assert.Equal(2f / 3f, right.rect.x, 4);
            Assert.Equal(1f / 3f, right.rect.width, 4);
            Assert.Equal(60f, right.transform.localEulerAngles.y, 3);
            // Converts the vertical field of view to a horizontal one as 2·atan(tan(v/2)·aspect).
            // The result must be 60 degrees, so each camera's vertical field of view has to follow
            // from its 60-degree share and its aspect.
            Assert.Equal(60f, 2f * Mathf.Atan(Mathf.Tan(right.fieldOfView * 0.5f * Mathf.Deg2Rad) * right.aspect) * Mathf.Rad2Deg, 3);
            Assert.Equal(300f, rig.transform.Find("Left").GetComponent<Camera>().transform.localEulerAngles.y, 3);
        }
    }
}
