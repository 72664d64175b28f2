/*
 * Forwards start-screen actions straight to PIModel, keeping a PIModel-typed field alongside what
 * the base constructor receives. It holds no other state or logic.
 */
using Dalvovo.Application.PI.Core;

namespace Dalvovo.Application.PI.Mvc
{
    /// <summary>
    /// Passes the start screen's requests to the model.
    /// </summary>
    public class PIController : ScreenController
    {
        private readonly PIModel _piModel;

        public PIController(PIModel model) : base(model)
        {
            _piModel = model;
        }

        public void GoToScope(PIMode mode)
        {
            _piModel.GoToScope(mode);
        }

        public void OpenTelematics()
        {
            _piModel.OpenTelematics();
        }
    }
}
