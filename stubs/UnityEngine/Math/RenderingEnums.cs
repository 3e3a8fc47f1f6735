// Engine stand-in: enums of cameras and textures.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum TransparencySortMode
	{
		Default = 0,
		Perspective = 1,
		Orthographic = 2
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}
}
