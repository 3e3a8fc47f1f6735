// Stand-in for spine-unity (the older, global-namespace runtime): the inspector attribute that marks a string field as an animation name.
using UnityEngine;

/// <summary>
/// Editor-only marker: startsWith filters the offered names and dataField names the field that
/// holds the SkeletonDataAsset. It changes nothing at run time.
/// </summary>
public class SpineAnimationAttribute : PropertyAttribute
{
	public string startsWith;
	public string dataField;

	public SpineAnimationAttribute(string startsWith = "", string dataField = "")
	{
		this.startsWith = startsWith;
		this.dataField = dataField;
	}
}
