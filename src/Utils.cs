/*
 * Provides two in-place Fisher–Yates shuffles: one for any IList using Unity's random generator,
 * one for arrays using a caller-supplied System.Random.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class IListExtensions
{
	public static void Shuffle<T>(this IList<T> ts)
	{
		var count = ts.Count;
		var last = count - 1;
		for (var i = 0; i < last; ++i)
		{
			// The integer Range excludes its maximum, so r falls in [i, count-1], which lets an
			// element stay where it is.
			var r = UnityEngine.Random.Range(i, count);
			var tmp = ts[i];
			ts[i] = ts[r];
			ts[r] = tmp;
		}
	}
}

static class RandomExtensions
{
    public static void Shuffle<T>(this System.Random rng, T[] array)
    {
        int n = array.Length;
        while (n > 1)
        {
            // Next gets n before the decrement, so k falls in [0, n] for the decremented n, the
            // same index that is swapped next.
            int k = rng.Next(n--);
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }
}
