// Stand-in for the parts of UniLinq (LINQ for the engine's runtime) that the game does not ship: the query methods its files call, handed on to System.Linq.
using System;
using System.Collections.Generic;

namespace UniLinq
{
	public static class Enumerable
	{
		public static bool Any<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return System.Linq.Enumerable.Any(source, predicate);
		}

		public static bool Contains<TSource>(this IEnumerable<TSource> source, TSource value)
		{
			return System.Linq.Enumerable.Contains(source, value);
		}

		public static int Count<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.Count(source);
		}

		public static IEnumerable<TSource> DefaultIfEmpty<TSource>(this IEnumerable<TSource> source, TSource defaultValue)
		{
			return System.Linq.Enumerable.DefaultIfEmpty(source, defaultValue);
		}

		public static TSource First<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.First(source);
		}

		public static TSource First<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return System.Linq.Enumerable.First(source, predicate);
		}

		public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
		{
			return System.Linq.Enumerable.Select(source, selector);
		}

		public static TSource[] ToArray<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.ToArray(source);
		}

		public static List<TSource> ToList<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.ToList(source);
		}

		public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return System.Linq.Enumerable.Where(source, predicate);
		}
	}
}
