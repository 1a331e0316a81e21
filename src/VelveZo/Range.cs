using System;
namespace VelveZo
{
    public static class Range
    {
        /// <summary>
        /// Converts the input from an old range to a new range
        /// </summary>
        public static float Convert(float oldValue, float oldMin, float oldMax, float newMin, float newMax)
        {
            // Linear remap, e.g. 5 from 0..10 into 100..200 gives 150; not clamped, and equal
            // oldMin and oldMax divide by zero.
            float newValue = (oldValue - oldMin) * (newMax - newMin) / (oldMax - oldMin) + newMin;
            return newValue;
        }
    }
}
