/*
 * Flexes a grid mesh each physics step into a swimming wave, bobs the object around its start
 * height, and runs a wait-then-return cycle on x. Vertices are rebuilt from the rest pose each
 * step, so deformation never accumulates. Go snaps x back to the start position.
 */
using UnityEngine; 
using System; 

[Serializable]
public class dolphin : MonoBehaviour {
	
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

	public int bobAmount= 10;
	public float bobSpeed=1;

	public float xtarget=0;
	public float maxv;


	// waiting stuff
	public int waitBase=90;
	public int waitRandomRange=60;
	public int waitFrames;
	public int waitCounter;
	public bool shouldMove=true;

	/* initialize vertex position */
	public virtual void  Start (){
		startPos = transform.position;
		initpos = ((GetComponent(typeof(MeshFilter)) as MeshFilter)).mesh.vertices;
		waitCounter=0;
		waitFrames=0;
		xtarget = transform.position.x; // set target to stay still (just in case)
	}

	// swim!
	public virtual void Go(){
		float newX = startPos.x;
		Vector3 NewPos = transform.position;

		NewPos.x=newX;
		transform.position = NewPos;
		shouldMove=true;
	}

	
	public virtual void  FixedUpdate (){
		if (shouldMove){
			float phaseOffset = 0.0f;
			int currentVertVert=0;
			int currentVertHor =0;
			float currentPercHor=0.0f;
			float currentPercVert=0.0f;
			float phaseWave=0.0f;


			Mesh mesh;
			mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;

			Vector3[] vertices;
			vertices = mesh.vertices;		
			
			int n = vertices.Length;
			
			for (int i = 0; i < n; i ++) {

				// The grid is row-major with vertHor+1 columns. The clamp gives the last headpos
				// columns the same falloff, so they move as one piece: with vertHor 10 and headpos
				// 2, columns 8 to 10 all use (1-0.8)^ramp.
				currentVertVert = (int) Mathf.Min(i%(vertHor+1),vertHor-headpos);
				currentVertHor= (int) Mathf.Floor(i/(vertHor+1));

				currentPercHor = 2*((float)currentVertVert/(float)(vertHor))*Mathf.PI;
				currentPercVert = 2*(((float)currentVertHor/(float)(vertVert))-0.5f);

				phaseOffset = currentPercVert*Mathf.PI;

				phaseWave = Mathf.Sin(freq*(currentPercHor + speed*Time.realtimeSinceStartup));

				// deform the dolphin
				float dZ, dX;
				dZ = Mathf.Cos(phaseWave);
				dX = Mathf.Sin(phaseWave);		

				// The falloff is 1 at column 0 and shrinks as the column grows, so the deformation
				// is largest at column 0.
				vertices[i].z = initpos[i].z + (curvature*dZ*currentPercVert + curvature*(phaseWave+dZ))*Mathf.Pow(1-((float)currentVertVert/(float)vertHor),ramp);
				vertices[i].x = initpos[i].x + (curvature*dX*currentPercVert)*Mathf.Pow(1-((float)currentVertVert/(float)vertHor),ramp);

			}
				
			// assign the vertices array back to the mesh
			mesh.vertices = vertices;

			float updown=0.0f;

			// for movement in vertical plane
			updown=startPos.y+bobAmount*Mathf.Cos(Time.realtimeSinceStartup*bobSpeed);
			Vector3 NewPos = transform.position;
		   	NewPos.y= updown;
			transform.position = NewPos;

			//for movement of whole object in horizontal plane (deals with turning around)
			float v;
			v=  xtarget-transform.position.x;
			v=Mathf.Clamp(v,-maxv,maxv); //clamps  achieved velocity (not just the target)
			// Near the target, this counts frames. When the count reaches waitFrames, it picks a
			// new wait of waitBase plus 0 to waitRandomRange-1 frames (90 to 149 by default) and
			// calls Go. Both values start at 0, so the first arrival calls Go at once.
			if (Mathf.Abs(v)<0.01f){
				if (waitCounter==waitFrames){
					waitCounter=0;
					waitFrames=waitBase + UnityEngine.Random.Range(0,waitRandomRange);
					Go();
				} else {
					waitCounter++;
				}
			}


		} // end shouldMove

		
	} //end fixedupdate
	
	
	public virtual void  Main (){}
	
}
