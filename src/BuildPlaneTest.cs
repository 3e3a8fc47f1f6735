/*
 * Attaches a generated plane with a water material as a child, then each frame rewrites its second
 * row of vertices so it rises and falls as a sine wave moving with real time.
 */
using UnityEngine;

public class BuildPlaneTest : MonoBehaviour
{
	private GameObject plane;
    private int widthseg = 100;
	private int heightseg = 1;
    
	public BuildPlaneTest()
	{}
	
	void Start()
	{
		// width 10, height 1
		plane = MeshTools.makePlane (10, 1, widthseg, heightseg); 
		plane.transform.parent = transform;
		plane.GetComponent<Renderer>().material = (Material)Resources.Load("Materials/water");
	}
	
	void Update()
	{	
		MeshFilter filter = plane.GetComponent (typeof(MeshFilter)) as MeshFilter;
		Mesh mesh = filter.mesh;
		Vector3 [] vertices = mesh.vertices;

		//开始制作正弦波
		for(int k=0;k<=heightseg;k++)
		{
			for(int i=0;i<=widthseg;i++)
			{
				if(k == 1)
				{
                	// Rows are indexed as widthseg+1 vertices each, so row 1 starts at 101, and
                	// i=50 gives index 151 with phase π.
                	int index = k*(widthseg+1)+i;
                    // NOTE: this uses real time offsets rather than delta time
                    float reset = Time.realtimeSinceStartup;
                    float period = (float)i / (float)(widthseg);
                    float phase = 2.0f * Mathf.PI * period;
                    float move = reset + phase;

                    Vector3 vert = vertices [index];
                    vert.y = 0.6f * Mathf.Sin(move); 
                    ref Vector3 vw = ref vertices[index];
                    vw = vert;
				}

			}
		}
        // Mesh.vertices returns a copy, so the edited array must be assigned back or the mesh
        // stays flat.
        mesh.vertices = vertices;
	}
}
