/*
 * Holds the values bound to a single key. Under the ONE constraint it keeps only the latest value;
 * otherwise it keeps an array that grows by one per Add, skipping Equals duplicates when
 * uniqueValues is set. Remove splices a value out, and value returns either the single item or the
 * whole array.
 */
using System;
using strange.framework.api;

namespace strange.framework.impl
{
	public class SemiBinding : ISemiBinding
	{
		private object[] objectValue;

		public SemiBinding()
		{
			constraint = BindingConstraintType.ONE;
			uniqueValues = true;
		}

		public Enum constraint { get; set; }

		public bool uniqueValues { get; set; }

		public ISemiBinding Add(object o)
		{
			// Under ONE, each Add replaces the storage with a fresh one-slot array, so only the
			// newest value survives. The first Add also lands here.
			if (objectValue == null || (BindingConstraintType)constraint == BindingConstraintType.ONE)
			{
				objectValue = new object[1];
			}
			else
			{
				if (uniqueValues)
				{
					int count = objectValue.Length;
					for (int i = 0; i < count; i++)
					{
						object existing = objectValue[i];
						// Duplicate test uses the stored value's Equals; a match leaves the array
						// unchanged.
						if (existing.Equals(o))
						{
							return this;
						}
					}
				}

				object[] previous = objectValue;
				int previousLength = previous.Length;
				// Grows by exactly one slot and copies the old items in order. For example, [a, b]
				// plus c becomes [a, b, c], with c written into the last slot below.
				objectValue = new object[previousLength + 1];
				previous.CopyTo(objectValue, 0);
			}

			objectValue[objectValue.Length - 1] = o;
			return this;
		}

		public ISemiBinding Remove(object o)
		{
			// Matching the array itself, or having no storage, clears everything.
			if (o.Equals(objectValue) || objectValue == null)
			{
				objectValue = null;
				return this;
			}

			int count = objectValue.Length;
			for (int i = 0; i < count; i++)
			{
				object existing = objectValue[i];
				// Only the first equal entry is removed.
				if (o.Equals(existing))
				{
					spliceValueAt(i);
					return this;
				}
			}

			return this;
		}

		protected void spliceValueAt(int splicePos)
		{
			object[] shortened = new object[objectValue.Length - 1];
			int offset = 0;
			int count = objectValue.Length;
			for (int i = 0; i < count; i++)
			{
				if (i == splicePos)
				{
					// After the removed index, later items shift left by one. For example, [a, b,
					// c] spliced at 1 copies a to 0, skips b and copies c to 1, giving [a, c].
					offset = -1;
				}
				else
				{
					shortened[i + offset] = objectValue[i];
				}
			}

			// An emptied binding is stored as null rather than an empty array, so value then
			// returns null.
			objectValue = (shortened.Length != 0) ? shortened : null;
		}

		public virtual object value
		{
			get
			{
				// ONE yields the single item or null; any other constraint yields the raw array,
				// which may be null.
				if ((BindingConstraintType)constraint == BindingConstraintType.ONE)
				{
					return (objectValue == null) ? null : objectValue[0];
				}

				return objectValue;
			}
		}
	}
}
