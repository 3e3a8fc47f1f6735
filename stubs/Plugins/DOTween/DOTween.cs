// Stand-in for the DOTween tween library: two scripts import its namespace but call nothing from
// it, so only the namespace is here.
namespace DG.Tweening
{
	internal static class NamespaceMarker
	{
	}
}
