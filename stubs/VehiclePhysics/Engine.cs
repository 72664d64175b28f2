// Stand-in for Vehicle Physics Pro's Engine block (VehiclePhysics): the settings its readers
// use, the rpm limits.
using System;

namespace VehiclePhysics
{
    public class Engine
    {
        [Serializable]
        public class Settings
        {
            public float maxRpm;
            public bool rpmLimiter;
            public float rpmLimiterMax;
        }

        public Settings settings = new Settings();
    }
}
