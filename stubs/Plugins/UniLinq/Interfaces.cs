// Stand-in for the parts of UniLinq (LINQ for the engine's runtime) that the game does not ship: the interfaces and the sort direction its Grouping, Lookup and OrderedEnumerable use.
using System.Collections.Generic;

namespace UniLinq
{
	public interface IGrouping<TKey, TElement> : IEnumerable<TElement>
	{
		TKey Key { get; }
	}

	public interface ILookup<TKey, TElement> : IEnumerable<IGrouping<TKey, TElement>>
	{
	}

	public interface IOrderedEnumerable<TElement> : IEnumerable<TElement>
	{
	}

	public enum SortDirection
	{
		Ascending,
		Descending
	}
}
