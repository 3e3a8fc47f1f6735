// Stand-in for spine-unity: the Spine.Unity namespace, which two game files import; the runtime of the game's era keeps its types global.

namespace Spine.Unity
{
	internal static class NamespacePlaceholder
	{
	}
}
