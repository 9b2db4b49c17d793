/*
 * Scales a float by a whole-number percentage: for example, 200f increased by 25 gives 250f, and
 * decreased by 25 gives 150f.
 */
using UnityEngine;

public static class PercentageExtensions
{
    public static float IncreasedByPercentage(this float pValue, int pPercentage)
    {
        return pValue * (1 + (pPercentage / 100f));
    }

    public static float DecreasedByPercentage(this float pValue, int pPercentage)
    {
        return pValue * (1 - (pPercentage / 100f));
    }
}
