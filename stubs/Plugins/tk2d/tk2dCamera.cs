// Stand-in for 2D Toolkit (not the plug-in): the tk2d camera settings the game sets and reads (native and forced resolution).
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 1024;
	public int nativeResolutionHeight = 768;
	public Vector2 forceResolution = new Vector2(1024f, 768f);

	public Vector2 NativeResolution
	{
		get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); }
	}
}
