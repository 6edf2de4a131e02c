using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fisher–Yates shuffle in place. Arrays or lists of length 0 or 1 are left unchanged.
/// </summary>
public static class ShuffleScript
{
    private static System.Random rng = new System.Random();

    // Shuffle method for Arrays
    public static void Shuffle<T>(this T[] array)
    {
        for (int n = array.Length - 1; n > 0; --n)
        {
            // k ranges over 0..n inclusive, so an element may stay put. Three items give 3 × 2 = 6
            // equally likely orders.
            int k = rng.Next(n + 1);
            (array[n], array[k]) = (array[k], array[n]); // Swap using tuple
        }
    }

    // Shuffle method for Lists
    public static void Shuffle<T>(this List<T> list)
    {
        for (int n = list.Count - 1; n > 0; --n)
        {
            int k = rng.Next(n + 1);
            (list[n], list[k]) = (list[k], list[n]); // Swap using tuple
        }
    }
}
