using Dalvovo.Application.Managers.Product;
using Dalvovo.Application.PS.Managers;
using Rewired;

namespace Dalvovo.Application.Services
{
    /// <summary>
    /// Builds the cabin controller of a Rewired player, fed by the Babel service: the Dragon8x8
    /// controller when the product names it, the Babel controller otherwise.
    /// </summary>
    public class BabelControllerForRewiredFactory
    {
        private readonly IBabelService _babelService;
        private readonly IProductManager _productManager;

        public BabelControllerForRewiredFactory(IBabelService babelService, IProductManager productManager)
        {
            _babelService = babelService;
            _productManager = productManager;
        }

        public CustomControllerForRewired Create(Player player)
        {
            if (_productManager.Info.InputControllerName == "Dragon8x8")
                return new Dragon8x8ControllerForRewired(player, _babelService);
            return new BabelControllerForRewired(player, _babelService);
        }
    }
}
