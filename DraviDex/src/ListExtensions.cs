/*
 * Returns a uniformly random list element: null for an empty list of a reference type, or a
 * supplied default for value types.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
    public static T GetRandom<T>(this List<T> pList) where T : class
    {
        if (pList.Count > 0)
        {
            // The integer Random.Range excludes its maximum, so the index stays within 0 to
            // Count-1.
            return pList[Random.Range(0, pList.Count)];
        }
        return null;
    }

    public static T GetRandom<T>(this List<T> pList, T pDefaultValue) where T : struct
    {
        if (pList.Count > 0)
        {
            return pList[Random.Range(0, pList.Count)];
        }
        return pDefaultValue;
    }
}
