/*
 * Manages a submarine headlight. Init can build a textured beam plane on a separate mover object,
 * Toggle switches the light and its glow sprite, and UpdateMe makes the mover follow the submarine
 * while fading the beam toward the requested alpha. VisibilityDeepObject reads IsShining and
 * dontUseAngles, and Start refreshes every such object so each one learns of this light. With
 * needsOverlay at its default true, UpdateMe needs Init to have built the beam first.
 */
using UnityEngine;

namespace com.eltetro
{
	public class LightSubmarine : MonoBehaviour
{
	
	public GameObject glow;
	
	private Transform beamMover;
	private GameObject lightBeam;

    bool needsOverlay = true;
	
    bool bOn;
    public bool dontUseAngles;

    private float newGoal = 0;

    private Vector3 velPosDump;
    private Vector3 velRotDump;
    private float reachAlpha;
    private Material beamMaterial;

	// Use this for initialization
	void  Start ()
	{
		// Each VisibilityDeepObject rebuilds its light list, which picks up this light.
		VisibilityDeepObject[] objects = FindObjectsOfType(typeof(VisibilityDeepObject)) as VisibilityDeepObject[];
		foreach (VisibilityDeepObject vo in objects) {
			vo.Refresh();
		}
	}

    void OnEnable()
    {
        
    }
	
	void  OnDisable ()
	{
		// beamMover is a root object that holds the beam plane. It is not removed along with the
		// submarine, so it is destroyed here.
		if (beamMover) {
			GameObject.Destroy(beamMover.gameObject);
		}
	}

    public void Init(bool _needsOverlay = true, bool ON = true )
    {
        needsOverlay = _needsOverlay;
		
		if (needsOverlay) {
			float size = 800.0f;
				
			float lenght = 0.5f;
				
			// The beam plane is 1600 by 400 units (size times 2 and size times 0.5).
			lightBeam = MeshTools.makePlane(size*2f, size * lenght,1,1);
            lightBeam.layer = LayerMask.NameToLayer("aquarium");
			
			beamMover = new GameObject("LightBemaMover").transform;
			beamMover.position = transform.position;
				
			// Offsets the beam one full renderer width to the left of the mover and 100 units
			// along -z.
			Vector3 localPos = new Vector3(-transform.GetComponent<Renderer>().bounds.size.x * 1f, -transform.GetComponent<Renderer>().bounds.size.y*0.01f, -100);
				
			lightBeam.transform.parent = beamMover;
			lightBeam.transform.localPosition = localPos;
				
			lightBeam.GetComponent<Renderer>().material = Resources.Load("materials/subLight",typeof(Material)) as Material;
			lightBeam.GetComponent<Renderer>().material.SetColor("_GlowColor", new Color(1f,1f,1f,0.5f));
            

            beamMaterial = lightBeam.GetComponent<Renderer>().material;

			string path = "aquarium/submarine/lightSubmarine";
			// On HD screens the texture is read from the @2x folder, e.g.
			// aquarium/submarine@2x/lightSubmarine.
			path = Assets.Blacksmith.RetinaUtil.IsHD() ? path.Replace("/submarine/", "/submarine@2x/") : path;
			
			Texture lightTex = Resources.Load(path, typeof(Texture)) as Texture;				
			lightBeam.GetComponent<Renderer>().material.SetTexture("_LightTex",lightTex);

			Texture noiseTex = Resources.Load("aquarium/fogNoise", typeof(Texture)) as Texture;				
			lightBeam.GetComponent<Renderer>().material.mainTexture = noiseTex; 
		}
				
		// Runs Start again so the visibility objects also refresh after Init.
		Start();
        if (ON)
        {
            reachAlpha = 1;
            bOn = true;
            if (glow)
            {
                glow.GetComponentInChildren<Renderer>().enabled = false;
            }
        }
        else
        {
            reachAlpha = 0;
            bOn = false;
            if (glow)
            {
                glow.GetComponentInChildren<Renderer>().enabled = false;
            }
        }
	}

    public void Toggle()
    {
        SoundSubmarine.PlaySound("sublight");
        bOn = !bOn;
		if (bOn)
		{
			if(glow)
			{
				glow.GetComponentInChildren<Renderer>().enabled = true;
			}
            SetReachAlpha(1);
		}
		else
		{
			if(glow)
			{
				glow.GetComponentInChildren<Renderer>().enabled = false;
			}
            SetReachAlpha(0);
		}
    }
	
	public void  UpdateMe ()
	{
        if (needsOverlay)
        {
            ReachAlpha();
            // The mover copies the position at once but closes only half the rotation gap per
            // call, so the beam lags behind when the hull turns.
            beamMover.transform.position = this.transform.position;
            beamMover.transform.rotation = Quaternion.Slerp(beamMover.transform.rotation, this.transform.rotation, 0.5f);  
        }
	}

    public bool IsShining()
    {
        return this.bOn;
    }

    public void SetReachAlpha(float _alpha)
    {
        reachAlpha = _alpha;
    }

    private void ReachAlpha()
    {
        Color tint = beamMaterial.GetColor("_TintColor");
        // Moves 10% of the remaining way per call; going from 0 toward 1, the alpha reads 0.1,
        // 0.19, then 0.271.
        tint.a = Mathf.Lerp(tint.a, reachAlpha, 0.1f);
        beamMaterial.SetColor("_TintColor", tint);
    }
}

}
