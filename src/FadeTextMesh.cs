/*
 * Exposes the alpha of the MeshRenderer material color, also in edit mode; setting it keeps the
 * existing red, green and blue.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class FadeTextMesh : MonoBehaviour
{
	MeshRenderer meshRenderer;
	
	void Awake()
	{
		meshRenderer = GetComponent<MeshRenderer>();
	}
	
	public float Alpha
	{
		get
		{
			return meshRenderer.material.color.a;
		}
		set
		{
			meshRenderer.material.color = new Color(meshRenderer.material.color.r, meshRenderer.material.color.g, meshRenderer.material.color.b, value);			
		}
	}
}
