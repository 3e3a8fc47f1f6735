/*
 * Animates a water surface by moving the second row of a grid mesh's vertices with three summed
 * sine waves whose phase advances each frame. Start caches the original vertices and finds the
 * camera named aquarium.camera.
 */
using UnityEngine;

namespace com.eltetro
{
public class SimpleWater : MonoBehaviour
{
    public float speed = 0.01f;
    public float amp = 50f;
    private Camera scrollCam;

   
    private Vector3[] vertices;
   
    private float currentPhase;
    /// <summary>
    /// Number of column segments; each mesh row holds vertHor + 1 vertices.
    /// </summary>
    public int vertHor;
    private Vector3[] initVert;


    // Use this for initialization
    public void Start()
    {
        TrigLookup.Init();
        var mesh = GetComponent<MeshFilter>().mesh;
        initVert = mesh.vertices;        
        scrollCam = GameObject.Find("aquarium.camera").GetComponent<Camera>();
        currentPhase = 0;
    }


    public bool DetectOffCamera(){
        Vector3 viewPos = scrollCam.WorldToViewportPoint(transform.position);
        bool returnVal = true;
        float offset = 0.2f;
        // Only the vertical viewport coordinate is checked, with a 0.2 margin: y between -0.2 and
        // 1.2 counts as on camera, and Update skips all work otherwise.
        if (viewPos.y >(-offset) && viewPos.y < (1f+offset))
        {
           returnVal = false;
        }
        return returnVal;
    }
    // Update is called once per frame
    public void Update()
    {   
        if(DetectOffCamera())
        {
            return;
        }
        var mesh = GetComponent<MeshFilter>().mesh;
        this.vertices = mesh.vertices;
       
        this.currentPhase += this.speed;
        // The phase wraps at 2, so currentPhase * PI sweeps one full cycle of the first wave.
        this.currentPhase %= 2;
        for (int i=0; i < vertices.Length; i++)
        {
            // Example: with vertHor 10, vertex 13 sits in column 2 of row 1, so t = 0.2.
            int hor = i % (vertHor+1);
            int ver = Mathf.FloorToInt(i / (vertHor + 1));
            float t = (float)hor / vertHor;
            if (ver==1)
            {
                // The wave offset is added to the cached original y, not the current one, so the
                // displacement does not pile up across frames; the three amplitudes are amp, amp/2
                // and amp/10.
                vertices[i].y = initVert[i].y + amp * TrigLookup.Sin((currentPhase * Mathf.PI) + 2f * Mathf.PI * t)
                                + 0.5f * amp * TrigLookup.Sin((-currentPhase * 2f * Mathf.PI) + 5f * Mathf.PI * t)
                                + 0.1f * amp * TrigLookup.Sin((-currentPhase * 4 * Mathf.PI) + 10f * Mathf.PI * t);
            }
        }
        mesh.vertices = vertices;
    }
}
}
