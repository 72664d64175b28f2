/*
 * Sets up the editor side of the training manager. When the container initializes it, it switches
 * input to TM mode and reads the scenery name from the model's current exercise setup. It then
 * exposes that name, with an additive load mode, as the scenery context.
 */
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.Mvc.Signals;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.TrainingManagerMVC;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.Hook.utils;
using UnityEngine.SceneManagement;
using VContainer.Unity;

namespace Dalvovo.Application.PI.TM.Core
{
    public class TMEditorManager : ITMEditorManager, IInitializable, ISceneryContext
    {
        private readonly IInputService _inputService;
        private readonly ITMModel _tmModel;
        private string _tmEditorScenery;


        public bool LoadScenery { get; private set; }
        /// <summary>
        /// Null until Initialize runs, since the field is only set there.
        /// </summary>
        public string SceneryName => _tmEditorScenery;
        public LoadSceneMode LoadMode => LoadSceneMode.Additive;


        public TMEditorManager(IInputService inputService, ITMModel tmModel)
        {
            this._inputService = inputService;
            this._tmModel = tmModel;
        }

        public void Initialize()
        {
            LoadScenery = true;
            _inputService.SetExecutionMode(PI.Core.PIMode.TM);
            _tmEditorScenery = _tmModel.CurrentExerciseSetup.exerciseInitialConfig.scenery;
        }
    }
}
