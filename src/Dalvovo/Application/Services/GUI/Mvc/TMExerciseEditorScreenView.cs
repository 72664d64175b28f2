/*
 * Exercise editor screen. After the base setup, it has the TMEditorController load its starting
 * canvases and exercise elements, then wires the exit and save buttons.
 */
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc.screen;
using Dalvovo.Application.Managers.Mvc;
using System.Collections.Generic;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.Services.GUI.Mvc
{
    public class TMExerciseEditorScreenView : ScreenView
    {
        [SerializeField]
        private List<View> _startingCanvasList;

        [SerializeField]
        private UnityEngine.UI.Button _exitButton;
        [SerializeField]
        private UnityEngine.UI.Button _saveButton;

        [SerializeField]
        private ScreenEnum _exitScreen;
        
        public override ScreenEnum ScreenEnum => ScreenEnum.TM_ExerciseEditor;

        [Inject]
        public void Resolve(TMEditorController tmController)
        {
            _screenController = tmController;
        }

        public override void Initialize()
        {
            // Localization and the base signal listeners run before the controller loads any
            // content.
            base.Initialize();
            ((TMEditorController)_screenController).LoadCanvas(_startingCanvasList);
            ((TMEditorController)_screenController).LoadExerciseElements();
            _exitButton.onClick.AddListener(ExitScope);
            _saveButton.onClick.AddListener(SaveExercise);
        }
        private void ExitScope()
        {
            // Moves to the configured exit screen first, then leaves the scope through the
            // controller.
            _screenController.GoToScreen(_exitScreen);
            _screenController.ExitScope();
        }        

        private void SaveExercise()
        {
            ((TMEditorController)_screenController).SaveExerciseSetup();
        }

    }
}
