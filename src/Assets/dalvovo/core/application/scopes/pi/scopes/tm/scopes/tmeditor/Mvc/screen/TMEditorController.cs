/*
 * Forwards editor screen requests to TMEditorModel. The base class holds that model as _model, so
 * each call casts it. Saving first copies the configuration elements and map widget info into
 * TMModel's current setup and then writes that setup. Loading replays the same current setup into
 * the editor.
 */
using System.Collections.Generic;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Mvc.TrainingManagerMVC;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;

namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc.screen
{
    public class TMEditorController : ScreenController
    {
        private TMModel _tmModel;
        private ExerciseConfigurationModel _configurationModel;
        private ExerciseMapModel _mapModel;

        public TMEditorController(
            TMModel tmModel,
            ExerciseConfigurationModel configurationModel,
            TMEditorModel tmEditorModel,
            ExerciseMapModel mapModel
        ) : base(tmEditorModel)
        {
            _mapModel = mapModel;
            _tmModel = tmModel;
            _configurationModel = configurationModel;
        }

        public void LoadCanvas(List<View> canvas)
        {
            ((TMEditorModel)_model).LoadCanvas(canvas);
        }

        public void SaveExerciseSetup()
        {
            // Pushes the configuration elements and map widget info into TMModel before
            // CurrentExerciseSetup is read for saving.
            _tmModel.UpdateExerciseElements(_configurationModel.Elements, _mapModel.WidgetsInfo);
            ((TMEditorModel)_model).SaveExerciseSetup(_tmModel.CurrentExerciseSetup, _tmModel.EXERCISESETUPPATH);
        }

        public void LoadExerciseElements()
        {
            ((TMEditorModel)_model).LoadExerciseElements(_tmModel.CurrentExerciseSetup);
        }
    }
}
