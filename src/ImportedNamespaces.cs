// Namespaces that the scripts import but whose types are not part of this code base (the
// imports are left over and nothing is used from them). Each holds an internal marker so that
// the using directives compile.

namespace com.calbevio.umbilical
{
	/// <summary>
	/// Being static and internal with no members, the class cannot be instantiated or seen outside
	/// this assembly, so it adds nothing callable to its namespace.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}

namespace GameSignals
{
	/// <summary>
	/// Every marker has the same name; since each sits in a different namespace, the names do not
	/// collide.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}

namespace com.eltetro.signals
{
	internal static class NamespaceMarker
	{
	}
}

namespace Play
{
	internal static class NamespaceMarker
	{
	}
}

namespace Core
{
	internal static class NamespaceMarker
	{
	}
}

namespace gs
{
	internal static class NamespaceMarker
	{
	}
}

namespace com.allevex.optimizedscripts
{
	/// <summary>
	/// A dotted namespace needs only this one innermost marker: declaring
	/// com.allevex.optimizedscripts also declares com and com.allevex.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}

namespace com.allevex.playmakerextended
{
	internal static class NamespaceMarker
	{
	}
}

namespace GarvaRo.Utils
{
	internal static class NamespaceMarker
	{
	}
}

namespace Assets.Logview
{
	internal static class NamespaceMarker
	{
	}
}

namespace Assets.scripts.game.model
{
	/// <summary>
	/// The using directive needs this exact namespace to exist, so the neighbouring
	/// Assets.scripts.game.elements namespace does not make this one exist.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}

namespace Assets.scripts.core.events
{
	internal static class NamespaceMarker
	{
	}
}

namespace Assets.scripts.core.io
{
	internal static class NamespaceMarker
	{
	}
}

namespace Assets.scripts.entities
{
	internal static class NamespaceMarker
	{
	}
}

namespace Assets.scripts.entities.component
{
	internal static class NamespaceMarker
	{
	}
}

namespace Assets.scripts.events
{
	internal static class NamespaceMarker
	{
	}
}

namespace Assets.scripts.view.simpleclasses
{
	internal static class NamespaceMarker
	{
	}
}

namespace grownbox
{
	internal static class NamespaceMarker
	{
	}
}

namespace util
{
	internal static class NamespaceMarker
	{
	}
}

namespace com.eltetro.rainbow
{
	internal static class NamespaceMarker
	{
	}
}

namespace Tweens
{
	internal static class NamespaceMarker
	{
	}
}

namespace com.eltetro.coc.protocol
{
	internal static class NamespaceMarker
	{
	}
}

namespace TransformTween.Utils
{
	internal static class NamespaceMarker
	{
	}
}

namespace com.eltetro.MVCS
{
	internal static class NamespaceMarker
	{
	}
}

namespace Extentions
{
	/// <summary>
	/// Deleting a marker makes each using directive for its namespace fail to compile, unless some
	/// other type declares that namespace.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
