/*
 * Base asset type whose launch hook AppSettings calls on first launch.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "App Settings Plugins/AppSettingsPlugin")]
public abstract class AppSettingsPlugin : ScriptableObject
{
	public abstract void ApplicationDidFinishLaunching();
}
