namespace Dalvovo.Utils
{
    public static class MathUtils
    {
        /// <summary>
        /// Maps value linearly from fromMin..fromMax onto toMin..toMax, without clamping.
        /// </summary>
        public static float Normalize(this float value, float fromMin, float fromMax, float toMin, float toMax)
            => toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
    }
}
