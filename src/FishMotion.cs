/*
 * Deforms a mesh each physics step into a travelling wave along its local z axis and bobs the
 * object up and down. Start records the rest vertices, mesh width, a random phase and a random bob
 * speed. FixedUpdate rebuilds every vertex from those rest positions, so offsets never accumulate.
 */
using UnityEngine; 
using System; 

[Serializable]
public class FishMotion : MonoBehaviour {

	Vector3[] initpos;
	float selfWidth;
	float cummutime = 0.0f;
	Vector3[] vertices ;
	public float snakeamp = 20;
	public float speedmult = 3;
	public float cycles = 1.5f;
	float phaseOffset;
	public float waveDirection = 1.0f;
	Vector3 initTransPos;
	public float bobAmount = 10;
	float bobSpeedScale;

	public virtual void  Start (){
		initpos = (((GetComponent(typeof(MeshFilter)) as MeshFilter)).mesh).vertices;
		selfWidth = (((GetComponent(typeof(MeshFilter)) as MeshFilter)).mesh).bounds.size.x;
		phaseOffset = UnityEngine.Random.Range (0.0f, 1.5f) * 2 * Mathf.PI;
		initTransPos = transform.position;
		bobSpeedScale= UnityEngine.Random.Range(0.8f,1.2f);
	}


	public virtual void  FixedUpdate (){

		cummutime += Time.deltaTime * 15;

		float t = Time.realtimeSinceStartup * speedmult;

		float halfWidth = selfWidth / 2;

		Mesh mesh;
		mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;

		vertices = mesh.vertices;		
		
		int n = vertices.Length;
		
		for (int i = 0; i < n; i ++) {

			float waveMult;
			// waveMult is the vertex's x as a fraction of the mesh width, flipped by direction.
			// With width 4 and x 1 it is 0.75 when waveDirection is 0 or less, and 0.25 otherwise.
			if (waveDirection <=0)
				waveMult = (selfWidth - initpos[i].x) / selfWidth;
			else
				waveMult=1.0f-((selfWidth - initpos[i].x) / selfWidth);

			float phase = phaseOffset + waveMult * Mathf.PI * cycles;
			
			vertices[i].z = initpos[i].z + snakeamp*Mathf.Cos(phase + t);
		}
			
		// assign the vertices array back to the mesh
		mesh.vertices = vertices;

		// The bob is absolute around the starting height, swinging up to bobAmount either way.
		float bobphase=(initTransPos.y+bobAmount*Mathf.Cos(t*bobSpeedScale/2));

		Vector3 newpos = transform.position;
		newpos.y=bobphase;
		transform.position = newpos;
		

	}
		
	
	public virtual void  Main (){}
	
}
