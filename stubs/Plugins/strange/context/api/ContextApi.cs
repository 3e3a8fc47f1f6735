// Stand-in for the StrangeIoC framework: context keys, context events and the context interface.

namespace strange.extensions.context.api
{
	/// <summary>
	/// Names of the bindings every context makes for itself.
	/// </summary>
	public enum ContextKeys
	{
		/// <summary>The root GameObject of the context (its ContextView's GameObject).</summary>
		CONTEXT_VIEW,
		/// <summary>The context itself (IContext).</summary>
		CONTEXT,
		/// <summary>The context's own event dispatcher, which also runs its command bindings.</summary>
		CONTEXT_DISPATCHER,
		/// <summary>The one dispatcher shared by all contexts; its events reach every live context.</summary>
		CROSS_CONTEXT_DISPATCHER
	}

	/// <summary>
	/// Events a context dispatches on its own dispatcher.
	/// </summary>
	public enum ContextEvent
	{
		/// <summary>Dispatched once by Start, right after mapBindings.</summary>
		START
	}

	public interface IContext
	{
		/// <summary>Maps the bindings and dispatches ContextEvent.START; later calls do nothing.</summary>
		void Start();

		/// <summary>The instance the context's injection binding for T gives.</summary>
		T GetComponent<T>();

		/// <summary>The instance the context's injection binding for T under this name gives.</summary>
		T GetComponent<T>(object name);
	}
}
