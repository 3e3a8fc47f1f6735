/*
 * Settings plugin asset, creatable from the App Settings Plugins menu, that AppSettings can list
 * and call at launch.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "App Settings Plugins/Diagnostic Settings")]
public class DiagnosticsSettings : AppSettingsPlugin
{
	public override void ApplicationDidFinishLaunching()
	{

	}
}
