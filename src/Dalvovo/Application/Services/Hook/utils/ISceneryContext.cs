/*
 * Describes a scene load request: whether to load, the scene's name, and Unity's Single or
 * Additive LoadSceneMode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dalvovo.Application.Services.Hook.utils
{
    public interface ISceneryContext
    {
        bool LoadScenery { get; }
        string SceneryName { get; }
        LoadSceneMode LoadMode { get; }
    }
}
