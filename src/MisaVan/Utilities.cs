/*
 * Maps a number to a step: 1 or more rounds to the nearest whole, 0.5 up to 1 gives 1, and
 * anything lower, negatives included, gives 0.5.
 */
using UnityEngine;

namespace MisaVan{
    public static class Utilities
    {
        public static float FloatToInt(float num)
        {
            if(num >= 1)
            {
                return Mathf.RoundToInt(num);
            }
            else if(num >= 0.5f)
            {
                return 1;
            }
            return 0.5f;
        }
    }
}
