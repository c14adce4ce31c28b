/*
 * In-place reordering helpers for IList; Swap hands back the same list so calls can be chained.
 */
using System;
using System.Collections.Generic;

public static class CollectionsEx
{
	public static IList<T> Swap<T>(this IList<T> list, int indexA, int indexB)
	{
		T tmp = list[indexA];
		list[indexA] = list[indexB];
		list[indexB] = tmp;

		return list;
	}

	/// <summary>
	/// Shuffle the specified list.
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		System.Random rng = new System.Random();
		int n = list.Count;
		while (n > 1)
		{
			n--;
			// This is a Fisher–Yates step: k is drawn from 0..n inclusive, so an element may stay
			// where it is.
			int k = rng.Next(n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}
}
