/*
 * Creates logic cameras. It clones the registered template under the given parent through the
 * container so that injection runs, then calls Create before returning, so each camera it returns
 * has already been built.
 */
using VContainer;
using VContainer.Unity;
using UnityEngine;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
    public class LogicCameraFactory
    {
        private readonly LogicCamera _logicCameraTemplate;
        private readonly IObjectResolver _container;


        public LogicCameraFactory(LogicCamera logicCameraTemplate, IObjectResolver container)
        {
            _logicCameraTemplate = logicCameraTemplate;
            _container = container;
        }

        public ILogicCamera Create(Transform parent)
        {
            var cameraObject = _container.Instantiate(_logicCameraTemplate, parent);

            var logicCamera = cameraObject.GetComponent<ILogicCamera>();
            logicCamera.Create();

            return logicCamera;
        }
    }
}
