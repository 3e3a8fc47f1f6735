// Stand-in for the PoolManager plug-in: three scripts import its namespace but call nothing from
// it, so only the namespace is here.
namespace PathologicalGames
{
	internal static class NamespaceMarker
	{
	}
}
