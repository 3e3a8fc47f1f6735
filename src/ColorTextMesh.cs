/*
 * Exposes the color of this object's MeshRenderer material as a property, also in edit mode; Awake
 * must have run first.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ColorTextMesh : MonoBehaviour
{
	MeshRenderer meshRenderer;
	
	void Awake()
	{
		meshRenderer = GetComponent<MeshRenderer>();
	}
	
	public Color Color
	{
		get
		{
			return meshRenderer.material.color;
		}
		set
		{
			meshRenderer.material.color = new Color(value.r, value.g, value.b, value.a);
		}
	}
}
