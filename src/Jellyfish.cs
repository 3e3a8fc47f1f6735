/*
 * Pulses a grid mesh each frame and lifts the object by the pulse. Vertices are read as rows of
 * vertHor+1 columns, and a sine wave over the rows bends x. Row 0 sets maxvPulse, which drives
 * both the head swelling and the rise. Go snaps x back to its start and turns motion on.
 */
using UnityEngine; 
using System; 

[Serializable]
public class Jellyfish : MonoBehaviour {
	
	public float vertHor=0.0f;
	public float vertVert=0.0f;

	public Vector3 startPos;
	public Vector3[] initpos;

	public float ramp=2.5f;
	public float freq=0.6f;
	public float speed=1;
	public float curvature;
	public int cycles=2;
	public int headpos;

	public float xtarget=-12;
	public float ytarget; // not used
	public float maxv=0.06f; 
	public float maxvPulse;
	

	// waiting stuff
	public int waitBase=90;
	public int waitRandomRange=60;
	public int waitFrames;
	public int waitCounter;
	public bool shouldMove=true;

	public float ease=0.005f;

	/* initialize vertex position */
	public virtual void  Start (){
		startPos = transform.position;
		initpos = ((GetComponent(typeof(MeshFilter)) as MeshFilter)).mesh.vertices;
		waitCounter=0;
		waitFrames=0;
		maxvPulse = 0;
	}

	// swim!
	public virtual void Go(){
		float newX = startPos.x;
		Vector3 NewPos = transform.position;
		NewPos.x=newX;
		transform.position = NewPos;
		shouldMove=true;
	}

	
	public virtual void  Update (){

		float d = Vector3.Distance(transform.position,Camera.main.transform.position);

		if (shouldMove){

			float phaseOffset = 0.0f;
			int currentVertVert=0;
			int currentVertHor =0;
			float currentPercHor=0.0f;
			float currentPercVert=0.0f;
			float phaseWave=0.0f;

			Mesh mesh;
			mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;

			float beatAmp=0.0f; // how curvy the heartbeat is
			float eps=0.01f;
			// eps uses last frame's maxvPulse, capped at 0.01: a pulse of 0.03 gives 0.0101, and a
			// pulse of 0 gives 0.0001.
			eps=0.0001f + Mathf.Clamp(eps,-maxvPulse,maxvPulse);
			

			Vector3[] vertices;
			vertices = mesh.vertices;		
			
			int n = vertices.Length;
			
			for (int i = 0; i < n; i ++) {

				// Column index, clamped so the last headpos columns share one value. With vertHor
				// 10 and headpos 2, i 25 gives column 3 and row 2.
				currentVertVert = (int) Mathf.Min(i%(vertHor+1),vertHor-headpos);
				currentVertHor= (int) Mathf.Floor(i/(vertHor+1));

				currentPercHor = 2*(((float)currentVertHor)/(float)(vertVert))*Mathf.PI;
				currentPercVert = 2*(((float)currentVertVert/(float)(vertHor))-0.5f);

				phaseOffset = currentPercVert*Mathf.PI;

				phaseWave = Mathf.Sin(freq*(currentPercHor + speed*Time.realtimeSinceStartup));

				// Row 0 vertices come first in the array, so later rows see this frame's pulse.
				// The pulse is 0 at phaseWave 1 and maxv at phaseWave -1.
				if (currentVertHor==0){
					// beat amplitude
					maxvPulse = maxv*(1-(phaseWave+1)/2);
				}

				// deform the Jellyfish
				float dZ, dX;
				dZ = Mathf.Cos(phaseWave);
				dX = Mathf.Sin(phaseWave);


				vertices[i].x = initpos[i].x + (curvature*dX*currentPercVert)*Mathf.Pow(1-((float)currentVertHor/(float)vertVert),ramp);

				if (vertVert-currentVertHor>headpos){ // head logic on top of vertex pertubation, to avoid "crushed head"
					// The weight falls with row: with vertVert 10 and headpos 2 it is 1 at row 0
					// and 0.25 at row 4. z starts from the mesh's current z rather than initpos,
					// so each frame it drifts by the pulse while the 1% term pulls it back toward
					// rest.
					vertices[i].x = vertices[i].x + (0.01f*(initpos[i].x-vertices[i].x)+2*eps*Mathf.Pow((vertVert-currentVertHor-headpos)/(vertVert-headpos),2));
					vertices[i].z = vertices[i].z + (0.01f*(initpos[i].z-vertices[i].z)+2*maxvPulse*Mathf.Pow((vertVert-currentVertHor-headpos)/(vertVert-headpos),2));
				}

			}
		

				
			// assign the vertices array back to the mesh
			mesh.vertices = vertices;

			// Adds the pulse to the current height instead of offsetting from startPos, so the
			// height builds up frame after frame.
			float updown = transform.position.y+maxvPulse;
			Vector3 NewPos = transform.position;
		   	NewPos.y= updown;
			transform.position = NewPos;

		} // end shouldMove

	}
		
	
	public virtual void  Main (){}
	
}
