/*
 * Pairs a key with an element sequence; both GetEnumerator implementations delegate to the stored
 * sequence, so each enumeration reads it again.
 */
using System.Collections;
using System.Collections.Generic;

namespace UniLinq {

	internal class Grouping<K, T> : IEnumerable, IEnumerable<T>, IGrouping<K, T>
	{
		K key;
		IEnumerable<T> group;
		
		public Grouping(K key, IEnumerable<T> group)
		{
			this.group = group;
			this.key = key;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.group.GetEnumerator();
		}
		
		public K Key { 
			get { return this.key; }
			// The key can be reassigned after construction.
			set { this.key = value; }
		}
		
		public IEnumerator<T> GetEnumerator()
		{
			return this.group.GetEnumerator();
		}
	}
}
