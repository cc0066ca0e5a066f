using System;

namespace SydaVan
{
    public static class RandomHelper
    {
        private static readonly Random sRandom = new Random();

        /// <summary>
        /// A float in [min, max).
        /// </summary>
        public static float RandomRange(float min, float max)
        {
            return min + (float)sRandom.NextDouble() * (max - min);
        }
    }
}
