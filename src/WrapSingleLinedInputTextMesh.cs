/*
 * Shrinks a TextMesh's character size one unit per frame until the rendered width fits a target
 * width. When the text changes, it restarts from maxCharacterSize. The target width depends on a
 * screen aspect-ratio check.
 */
using UnityEngine;
using System.Collections;

public class WrapSingleLinedInputTextMesh : MonoBehaviour {

	[SerializeField]
	private TextMesh textMesh;
	[SerializeField]
	private float width;
	[SerializeField]
	private float phoneWidth;
	[SerializeField]
	private float maxCharacterSize;

	private float Width {
		get {
			return IsPhone?phoneWidth:width;
		}
	}
	private bool IsPhone {
		get {
			bool phone = false;
			float ratio = (float)Screen.width/Screen.height;
			// Ratios within 0.1 of 1.5 or 16:9 count as phone; 4:3 and every other ratio use the
			// non-phone width.
			if(Mathf.Abs( ratio - 1.5f ) < 0.1f) {
				phone = true;
			} else if(Mathf.Abs( ratio - 1.3333334f ) < 0.1f) {
				phone = false;
			} else if(Mathf.Abs(ratio - 1.7777778f) < 0.1f)  {
				phone = true;
			};

			return phone;
		}

	}

	private bool foundScale = false;
	private string usedText;
	// Use this for initialization
	IEnumerator Start () {
		usedText = textMesh.text;
		foundScale = false;
		while(true)
		{
			if(textMesh.text != usedText)
			{
				usedText = textMesh.text;
				foundScale = false;
				textMesh.characterSize = maxCharacterSize;
			}
			if(!foundScale)
			{
				Scale();
			}			
			yield return null;
		}

	}

	void OnDrawGizmos()
	{
		Renderer renderer = GetComponent<Renderer>();
		Bounds aabb = renderer.bounds;
		Gizmos.DrawWireCube (aabb.center, renderer.bounds.extents*2);
		Gizmos.DrawWireCube (renderer.bounds.center,new Vector3(Width,1));
	}

	private void Scale(){
		Renderer renderer = GetComponent<Renderer>();
		float sizeX = renderer.bounds.extents.x*2;

		if(sizeX > Width)
		{
			// Takes only one step per call; Start calls this once per frame until the width fits.
			textMesh.characterSize-=1;
		} else 
		{
			foundScale = true;	
		}
	}
}
