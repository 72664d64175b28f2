/*
 * Starts unloading every loaded scene except the active one. The unloads run asynchronously and
 * may still be in progress when the method returns.
 */
using UnityEngine.SceneManagement;

namespace Dalvovo.Application.Hook.Scenery
{
    public static class SceneCleaner
    {
        public static void UnloadAllAdditiveScenes()
        {
            Scene currentScene = SceneManager.GetActiveScene();
            
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene != currentScene &&  scene.isLoaded)
                {
                    SceneManager.UnloadSceneAsync(scene);
                }
            }
        }
    }
}
