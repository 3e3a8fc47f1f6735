// Stand-in for the StrangeIoC framework: namespaces the project only imports (nothing of them is used).

namespace strange.extensions.command.api
{
	internal static class StrangeCommandApiAnchor
	{
	}
}

namespace strange.extensions.mediation.api
{
	internal static class StrangeMediationApiAnchor
	{
	}
}

namespace strange.extensions.injector
{
	internal static class StrangeInjectorAnchor
	{
	}
}

namespace strange.extensions.injector.api
{
	internal static class StrangeInjectorApiAnchor
	{
	}
}

namespace strange.extensions.signal
{
	internal static class StrangeSignalAnchor
	{
	}
}

namespace strange.extensions.signal.api
{
	internal static class StrangeSignalApiAnchor
	{
	}
}

namespace strange.extensions.signal.impl
{
	internal static class StrangeSignalImplAnchor
	{
	}
}

namespace strange.extensions.pool.impl
{
	internal static class StrangePoolImplAnchor
	{
	}
}

namespace strange.extensions.http.impl
{
	internal static class StrangeHttpImplAnchor
	{
	}
}

namespace strange.extensions.sequencer.impl
{
	internal static class StrangeSequencerImplAnchor
	{
	}
}

namespace strange.extensions.dispatcher.impl
{
	internal static class StrangeDispatcherImplAnchor
	{
	}
}

namespace strange.examples.multiplecontexts.game
{
	internal static class StrangeMultipleContextsGameAnchor
	{
	}
}
