/*
 * Implements OrderBy/ThenBy-style sorting: each OrderedSequence holds one key selector, comparer
 * and direction plus a link to the sequence it extends. Enumerating the last sequence builds a
 * chain of SortContexts from the first key to the last, copies the shared source into an array,
 * computes every key once per element, and sorts an index array with the chain as comparer. Ties
 * on all keys fall back to original position, so equal elements keep their order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniLinq {

	internal abstract class OrderedEnumerable<TElement> : IOrderedEnumerable<TElement> {
		private IEnumerable<TElement> source;
		
		public abstract SortContext<TElement> CreateContext (SortContext<TElement> current);

		protected abstract IEnumerable<TElement> Sort(IEnumerable<TElement> source);
		
		protected OrderedEnumerable(IEnumerable<TElement> source) {
			this.source = source;
		}

		IEnumerator IEnumerable.GetEnumerator ()
	    {
	        return GetEnumerator ();
	    }
		
		public virtual IEnumerator<TElement> GetEnumerator() {
			return Sort(source).GetEnumerator();
		}
		
		/// <summary>
		/// The new sequence keeps this one as parent and the same root source, so the whole chain
		/// sorts the original elements.
		/// </summary>
		public IOrderedEnumerable<TElement> CreateOrderedEnumerable<TKey> (Func<TElement, TKey> selector, IComparer<TKey> comparer, bool descending)
		{
			return new OrderedSequence<TElement,TKey> (this, source, selector, comparer, descending ? SortDirection.Descending : SortDirection.Ascending);
		}
	}
	
	internal class OrderedSequence<TElement, TKey> : OrderedEnumerable<TElement> {
		private OrderedEnumerable<TElement> parent;
		private Func<TElement, TKey> selector;
		private IComparer<TKey> comparer;
		private SortDirection direction;
		
		internal OrderedSequence (IEnumerable<TElement> source, Func<TElement, TKey> key_selector, IComparer<TKey> comparer, SortDirection direction) : base (source)
		{
			this.selector = key_selector;
			// A null comparer means Comparer<TKey>.Default.
			this.comparer = comparer ?? Comparer<TKey>.Default;
			this.direction = direction;
		}

		internal OrderedSequence (OrderedEnumerable<TElement> parent, IEnumerable<TElement> source, Func<TElement, TKey> keySelector, IComparer<TKey> comparer, SortDirection direction) : this(source, keySelector, comparer, direction)
		{
			this.parent = parent;
		}
		
		public override IEnumerator<TElement> GetEnumerator ()
		{
			return base.GetEnumerator();
		}
		
		public override SortContext<TElement> CreateContext (SortContext<TElement> current)
		{
			// For OrderBy(a).ThenBy(b), b's context is made first with no child, then the parent
			// call wraps it, giving context a with child b, so a is compared first.
			SortContext<TElement> new_current = new SortSequenceContext<TElement, TKey> (this.selector, this.comparer, direction, current);
			
			if (parent != null)
				return parent.CreateContext (new_current);
			
			return new_current;
		}
		
		protected override IEnumerable<TElement> Sort(IEnumerable<TElement> source)
		{
			// Sorting repeats on each enumeration, and QuickSort.Sort is an iterator, so nothing
			// runs until the first MoveNext.
			return QuickSort<TElement>.Sort(source, CreateContext(null));
		}
	}

	internal class QuickSort<TElement> {
		private TElement[] elements;
		private int[] indexes;
		private SortContext<TElement> context;
		
		private QuickSort(IEnumerable<TElement> source, SortContext<TElement> context) {
			var listSource = new List<TElement>();
			foreach (TElement item in source)
				listSource.Add(item);
			elements = listSource.ToArray();
					
			indexes = CreateIndexes(elements.Length);
			
			this.context = context;
		}
		
		private static int[] CreateIndexes(int length) {
			int[] indexes = new int[length];
			for (int i = 0; i < length; i++) {
				indexes[i] = i;
			}
			return indexes;
		}
		
		private void PerformSort ()
		{
			// With zero or one element Initialize is skipped, so key selectors are never called.
			if (elements.Length <= 1)
				return;
			
			context.Initialize(elements);
			// Array.Sort reorders only the indexes; elements stays in source order and keys are
			// looked up by original index.
			Array.Sort(indexes, context);
		}
		
		public static IEnumerable<TElement> Sort (IEnumerable<TElement> source, SortContext<TElement> context)
		{
			var sorter = new QuickSort<TElement>(source, context);
			sorter.PerformSort ();
			for (int i = 0; i < sorter.elements.Length; i++)
				yield return sorter.elements [sorter.indexes [i]];
		}
		
	}


	internal abstract class SortContext<TElement> : IComparer<int>
	{
		protected SortDirection direction;
		protected SortContext<TElement> child_context;

		public abstract void Initialize (TElement[] elements);
		public abstract int Compare (int first_index, int second_index);
		
		protected SortContext (SortDirection direction, SortContext<TElement> child_context)
		{
			this.direction = direction;
			this.child_context = child_context;
		}
	}
	
	internal class SortSequenceContext<TElement, TKey> : SortContext<TElement>
	{
		private Func<TElement, TKey> selector;
		private IComparer<TKey> comparer;
		private TKey[] keys;
		
		public SortSequenceContext (Func<TElement, TKey> selector, IComparer<TKey> comparer, SortDirection direction, SortContext<TElement> child_context) : base (direction, child_context)
		{
			this.selector = selector;
			this.comparer = comparer;
		}

		/// <summary>
		/// Children are initialized first; each level computes its own key for each element once,
		/// so n elements cost n selector calls per level.
		/// </summary>
		public override void Initialize (TElement[] elements) {
			if (child_context != null)
				child_context.Initialize (elements);
			
			this.keys = new TKey[elements.Length];
			for (var i = 0; i < this.keys.Length; i++) {
				this.keys[i] = selector(elements[i]);
			}
		}

		public override int Compare (int first_index, int second_index)
		{
			int result = comparer.Compare (keys[first_index], keys[second_index]);
			if (result == 0) {
				// A tie on this key defers wholly to the next key, whose result is returned
				// without this level's direction applied.
				if (child_context != null)
					return child_context.Compare (first_index, second_index);

				// Final tie-break by original index: for descending, indexes 2 and 5 give 5-2=3,
				// negated below to -3, so 2 still comes first.
				result = direction == SortDirection.Descending
					? second_index - first_index : first_index - second_index;
			}

			return direction != SortDirection.Descending ? result : -result;
		}
	}
}
