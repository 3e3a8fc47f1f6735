// Stand-in for the StrangeIoC framework: the [Inject] and [PostConstruct] attributes (global namespace, as the project uses them).
using System;

/// <summary>
/// Marks a property (or field) to be set by the context's injector; the name picks a named binding
/// such as ContextKeys.CROSS_CONTEXT_DISPATCHER.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class InjectAttribute : Attribute
{
	public InjectAttribute()
	{
	}

	public InjectAttribute(object name)
	{
		this.name = name;
	}

	public object name { get; private set; }
}

/// <summary>
/// Marks a parameterless method (any access) that runs once injection of its object is done.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public class PostConstructAttribute : Attribute
{
}
