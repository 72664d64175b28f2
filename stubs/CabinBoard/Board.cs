// Stand-in for the cabin board (the simulator cabin's hardware: pedals, steering wheel, gear,
// key, light switches and buttons): named signals holding their last value, 0 until set. The
// start's `cabin SIGNAL VALUE` command sets them; the Babel service reads them.
using System.Collections.Generic;

namespace CabinBoard
{
    public static class Board
    {
        private static readonly Dictionary<string, float> _signals = new Dictionary<string, float>();

        public static void Set(string signal, float value)
        {
            lock (_signals) _signals[signal] = value;
        }

        public static float Read(string signal)
        {
            lock (_signals) return _signals.TryGetValue(signal, out var value) ? value : 0f;
        }
    }
}
