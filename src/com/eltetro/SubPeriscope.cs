/*
 * Raises and lowers a periscope plane. Up and Down set a direction, and Update moves progress
 * between 0 and 1 at ten units per second, so a full travel takes 0.1 second. Progress drives
 * three things: the plane's height above localPos, its scale from zero up to the size captured in
 * Start, and, when present, the alpha of this object's tk2dSprite.
 */
using UnityEngine;

namespace com.eltetro
{
	public class SubPeriscope : MonoBehaviour
{
	private float progress;
	private float dir;
	private GameObject periscope;
	private float maxheight = 200f;
	public Vector3 localPos = Vector3.zero;
    private Vector3 size = Vector3.zero;
	
	// Use this for initialization
	private void  Start ()
	{
		float planeSize = 200.0f;
		// An 800 by 1000 unit plane, parented here and textured from the @2x folder on HD screens.
		periscope = MeshTools.makePlane(planeSize*4f,planeSize*5f,1,1);

        periscope.layer = LayerMask.NameToLayer("aquarium");
        periscope.transform.parent = transform;
		periscope.transform.localPosition = Vector3.zero;
		// localPos is set here to one unit along z, so any value given in the inspector does not
		// last past Start.
		localPos = Vector3.forward;
		
		string path = "aquarium/submarine/periscope";
		path = Assets.Blacksmith.RetinaUtil.IsHD() ? path.Replace("/submarine/", "/submarine@2x/") : path;
		
		Texture t =  Resources.Load(path, typeof(Texture)) as Texture;
		periscope.GetComponent<Renderer>().material.SetTexture("_MainTex",t);
		periscope.GetComponent<Renderer>().material.shader =  Shader.Find("tk2d/BlendVertexColor");
        size = periscope.transform.localScale;
        

	}
	public void  Up ()
	{
		dir = 1;
	}
	public void  Down ()
	{
		dir = -1;
	}
	// Update is called once per frame
	void  Update ()
	{
		progress += dir*Time.deltaTime*10;
		// Clamping and zeroing dir stops the motion at either end until Up or Down is called
		// again.
		if (progress > 1 || progress < 0) {
			progress = Mathf.Clamp(progress,0,1);
			dir = 0;
		}
		
		if (GetComponent<tk2dSprite>()) {
			Color c = GetComponent<tk2dSprite>().color;
			c.a = progress;
			GetComponent<tk2dSprite>().color = c;
		}
		
		MoveToPos();
	}
	
	float GetHeight ()
	{
        return maxheight;
	}
	
	void  MoveToPos ()
	{
		// At progress 0.5 the plane sits 100 units above localPos at half scale.
		periscope.transform.localPosition = Vector3.Lerp(localPos, localPos+Vector3.up*GetHeight(), progress);
        periscope.transform.localScale = Vector3.Lerp(Vector3.zero, size, progress);
	}
}

}
