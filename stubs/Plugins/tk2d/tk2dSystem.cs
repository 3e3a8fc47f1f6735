// Stand-in for 2D Toolkit (not the plug-in): the asset platform switch ("1x", "2x"), kept but without effect since
// the art is blank; and the tile map namespace that files import without using.
public static class tk2dSystem
{
	private static string platform = "";

	public static string CurrentPlatform
	{
		get { return platform; }
		set
		{
			platform = value ?? "";
			UnityEngine.Debug.Log("[tk2d] asset platform " + platform);
		}
	}
}

namespace tk2dRuntime.TileMap
{
	// Placeholder so `using tk2dRuntime.TileMap;` compiles; no tile map type is used.
	internal static class TileMapPlaceholder
	{
	}
}
