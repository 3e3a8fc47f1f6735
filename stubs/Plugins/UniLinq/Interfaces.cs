// Stand-in for the parts of UniLinq (LINQ for the engine's runtime) that the game does not ship: the interfaces and the sort direction its Grouping, Lookup and OrderedEnumerable use.
using System;
using System.Collections.Generic;

namespace UniLinq
{
	public interface IGrouping<TKey, TElement> : IEnumerable<TElement>
	{
		TKey Key { get; }
	}

	public interface ILookup<TKey, TElement> : IEnumerable<IGrouping<TKey, TElement>>
	{
		int Count { get; }

		IEnumerable<TElement> this[TKey key] { get; }

		bool Contains(TKey key);
	}

	public interface IOrderedEnumerable<TElement> : IEnumerable<TElement>
	{
		IOrderedEnumerable<TElement> CreateOrderedEnumerable<TKey>(Func<TElement, TKey> keySelector, IComparer<TKey> comparer, bool descending);
	}

	public enum SortDirection
	{
		Ascending,
		Descending
	}
}
