using CabinBoard;

namespace Dalvovo.Application.Services
{
    /// <summary>
    /// Reads the cabin signals from the cabin board: analog values as they are, buttons as
    /// pressed while their value is not 0.
    /// </summary>
    public class BabelService : BaseService, IBabelService
    {
        public override void Initialize()
        {
            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
        }

        public bool GetButtonValue(BabelSignal signal)
        {
            return Board.Read(signal.ToString()) != 0f;
        }

        public float GetValue(BabelSignal signal)
        {
            return Board.Read(signal.ToString());
        }
    }
}
