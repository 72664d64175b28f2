using System.Collections.Generic;
using System.Linq;
using Rewired;

namespace Dalvovo.Application.Services
{
    /// <summary>
    /// Base of the cabin controllers: assigns the Rewired custom controller named by
    /// GetControllerName to the player, resolves its element indexes once, and copies the cabin
    /// values into it on every Rewired input update.
    /// </summary>
    public abstract class CustomControllerForRewired
    {
        protected readonly CustomController _rewiredController;
        protected readonly IBabelService _babelService;
        /// <summary>
        /// Rewired element indexes keyed by element id.
        /// </summary>
        protected readonly Dictionary<int, int> _axisIndexes = new Dictionary<int, int>();
        protected readonly Dictionary<int, int> _buttonIndexes = new Dictionary<int, int>();

        protected CustomControllerForRewired(Player player, IBabelService babelService)
        {
            _babelService = babelService;
            _rewiredController = ReInput.controllers.CustomControllers.First(c => c.name == GetControllerName());
            player.controllers.AddController(_rewiredController, true);
            InitializeControllerMappings();
            ReInput.InputSourceUpdateEvent += UpdateInputs;
        }

        protected abstract string GetControllerName();

        protected abstract void InitializeControllerMappings();

        protected abstract void UpdateInputs();
    }
}
