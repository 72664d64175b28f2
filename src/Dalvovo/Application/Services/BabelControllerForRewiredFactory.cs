using Rewired;

namespace Dalvovo.Application.Services
{
    /// <summary>
    /// Builds the Babel controller of a Rewired player, fed by the Babel service.
    /// </summary>
    public class BabelControllerForRewiredFactory
    {
        private readonly IBabelService _babelService;

        public BabelControllerForRewiredFactory(IBabelService babelService)
        {
            _babelService = babelService;
        }

        public BabelControllerForRewired Create(Player player)
        {
            return new BabelControllerForRewired(player, _babelService);
        }
    }
}
