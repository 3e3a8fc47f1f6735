/*
 * Key-to-elements lookup built from a dictionary of lists, with elements whose key is null kept in
 * a separate grouping since Dictionary rejects null keys. Enumeration, Count, Contains and the
 * indexer each treat that null grouping as one extra group, placed first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniLinq {
	public class Lookup<TKey, TElement> : IEnumerable, IEnumerable<IGrouping<TKey,TElement>>, ILookup<TKey, TElement>
	{
		IGrouping<TKey, TElement> nullGrouping;
		Dictionary<TKey, IGrouping<TKey, TElement>> groups;
	
		internal Lookup(Dictionary<TKey, List<TElement>> lookup, IEnumerable<TElement> nullKeyElements)
		{
			// The source dictionary's comparer is reused, so key equality matches how the lists
			// were built.
			this.groups = new Dictionary<TKey, IGrouping<TKey, TElement>>(lookup.Comparer);
			foreach (var pair in lookup) {
				groups.Add(pair.Key, new Grouping<TKey, TElement>(pair.Key, pair.Value));
			}
			// Null means no null-keyed elements; an empty but non-null sequence still creates the
			// group.
			if (nullKeyElements != null) {
				this.nullGrouping = new Grouping<TKey, TElement>(default(TKey), nullKeyElements);
			} 
		}
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count {
			get {
				return nullGrouping == null ? groups.Count : groups.Count + 1;
			}
		}
		
		public IEnumerable<TElement> this[TKey key] {
			get {
				if (key == null && nullGrouping != null) {
					return nullGrouping;
				}
				IGrouping<TKey, TElement> g;
				// Unknown keys yield an empty array rather than throwing.
				return key != null && groups.TryGetValue(key, out g)
					? g : new TElement[0];
			}
		}
		
		public IEnumerable<TResult> ApplyResultSelector<TResult>(Func<TKey,IEnumerable<TElement>,TResult> resultSelector)
		{
			if (nullGrouping != null) {
				yield return resultSelector(nullGrouping.Key, nullGrouping);
			}
			foreach (var group in groups.Values) {
				yield return resultSelector(group.Key, group);
			}
		}

		public bool Contains(TKey key)
		{
			return key == null ? nullGrouping != null : groups.ContainsKey(key);
		}

		public IEnumerator<IGrouping<TKey,TElement>> GetEnumerator()
		{
			if (nullGrouping != null) {
				yield return nullGrouping;
			}
			foreach (var g in groups.Values) {
				yield return g;
			}
		}
	}
}
