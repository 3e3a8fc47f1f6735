/*
 * Shuffles a list in place, Fisher–Yates style: moving from the end down, each position swaps with
 * a random index from zero up to and including itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.eltetro;
namespace com.eltetro
{
	
	public static class ListExtension
	{
	    public static void Shuffle<T>(this IList<T> list) {
			int n = list.Count;
			while (n > 1) {
			    n--;
			    int k = ThreadSafe.Random.Next(n + 1);
			    T value = list[k];
			    list[k] = list[n];
			    list[n] = value;
			}
		}
	}
}
