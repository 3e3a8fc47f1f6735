// Stand-in for the StrangeIoC framework: what the project's own SemiBinding needs (binding constraint, semi-binding interface).
using System;

namespace strange.framework.api
{
	/// <summary>
	/// How many values a SemiBinding holds: ONE replaces the value on each Add, MANY appends.
	/// </summary>
	public enum BindingConstraintType
	{
		ONE,
		MANY
	}

	/// <summary>
	/// One side of a binding: zero, one or many values.
	/// </summary>
	public interface ISemiBinding
	{
		Enum constraint { get; set; }

		bool uniqueValues { get; set; }

		ISemiBinding Add(object o);

		ISemiBinding Remove(object o);

		object value { get; }
	}
}
