/*
 * Controller that only keeps the PSModel supplied through its constructor.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.Services.GUI;
using UnityEngine.EventSystems;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Mvc
{
    public class PSController
    {
        private PSModel _psModel;
        
        public PSController(PSModel psModel)
        {
            _psModel = psModel;
        }
    }
}
