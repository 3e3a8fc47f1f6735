/*
 * A grid cell that glows when touched, passes a fading ripple of glow to its neighbours through
 * the controller, and drifts, turns and pulses its mesh on its own. fireStimulus lights the
 * touched cell and hands each neighbour a ripple strength. passItOn stores that strength, and the
 * receiving cell's Update forwards a weaker ripple once reactionTime has passed, skipping the cell
 * it came from. stimGate allows one fire until deActivate reopens it. setupMorphTarget must run
 * before the first Update, which reads the mesh and vertex arrays it fills.
 */
using UnityEngine;

namespace com.eltetro{
public class GlowDude : Fish{
	public Vector2 GridPos;
	public int arrayPos;
	/// <summary>
	/// Grid indices of adjacent cells, at most eight because the ripple arrays hold eight slots; a
	/// negative entry means there is no neighbour in that slot.
	/// </summary>
	public int[] neighbors;
	public float stimulation;
	
	private float stimulusTime;
	private bool changeColor;
	public bool mouseOn;
	/// <summary>
	/// Per-slot ripple strengths received by the last passItOn, scaled down again before they are
	/// forwarded.
	/// </summary>
	private float[] rippleParam;
	
	public PayoffDeepView controller;
	private int signalSource;
	
	private bool stimGate;
	
	public float glowDecay = .85f;
	public float defaultGlow = .2f;
	private float reactionTime = .05f;
	
	private float stimulusThresh = .001f;
	
	private float rippleDecay = .7f;

	private float selfPhase;
	private float pulseSpeed;
	private float wanderInterval;
	private float wanderRange = 100f;
	private float lastWander;
	private Vector3 targetPosition;
	private float easeToTarget;
	public Vector3 initPosition;
	
	private float targetRotation;
	private int pulseMode;
	private Vector3[] vertMorph;
	private Vector3[] initVerts;
	private MeshFilter mf;
	private float twitchTime;
	
	private AudioSource audiosource;
	private AudioClip audioclip;
	
	public void deActivate(){
		stimGate = true;
		mouseOn = false;
	}
	
    public override void Start(){
		base.Start();
        stimulusTime = Time.realtimeSinceStartup;
        changeColor=false;
        stimGate = true;
        stimulation=defaultGlow;
        mouseOn = false;
        
        // selfPhase lies in 0..2 and is multiplied by PI, so it offsets the pulse anywhere within
        // one full sine period.
        selfPhase = Random.Range(0f,2f);
        pulseSpeed = Random.Range(1f,4f);
        easeToTarget = Random.Range(.001f,.01f);
        lastWander = Time.realtimeSinceStartup;
        pickWanderInterval();
        
        targetRotation = Random.Range(0f, 360f);
        
        
        pulseMode = Random.Range(0,3);
        twitchTime = Random.Range(TapTimeout,.5f);
    }
    
    private void setupAudio(){
    }
    
    public void setupMorphTarget(){
        mf = GetComponent<MeshFilter>();
       
        // initVerts keeps the rest shape and vertMorph a jittered copy; Update blends x and y
        // between them each frame.
        Vector3[] orig = mf.mesh.vertices;
        vertMorph = new Vector3[orig.Length];
        initVerts = orig;
        // Offsets reach at most 5% of the rendered width, e.g. a width of 40 moves each vertex by
        // up to 2 units in x and in y.
        float offsetScaler = (GetComponent<Renderer>().bounds.size.x*.05f);
        
        for(int i = 0; i <orig.Length;i++){
        Vector3 v3 = orig[i];
         vertMorph[i] = new Vector3(v3.x+ (offsetScaler*Random.Range(-1f,1f)),v3.y+(offsetScaler*Random.Range(-1f,1f)),0);
        }
    }
    
    /// <summary>
    /// Setting the target as well keeps the cell from easing away before its first wander.
    /// </summary>
    public void setInitPos(Vector3 pos){
    	initPosition = pos;
    	targetPosition=pos;
  
    }
    
    private void pickWanderInterval(){
    	wanderInterval = Random.Range(TapTimeout,2f);
    }
    
    public void fireStimulus(){
    	mouseOn = true;
    	// mouseOn is set even when the gate is closed, so a held touch still pauses decay and
    	// forwarding in Update.
    	if(!stimGate) return;
    	
    	stimGate = false;
    	
    	stimulation = 1f;
    	changeColor = true;
    	stimulusTime = Time.realtimeSinceStartup;
    	this.gameObject.GetComponent<Renderer>().material.SetColor("_GlowColor", new Color(stimulation,stimulation,stimulation,1f));
    	//set up ripple for neighbors
    	float[] ripple = new float[8];
    	for(int i = 0; i < neighbors.Length;i++){
    		if(neighbors[i]>=0){
    			// Each real neighbour starts at .8 times rippleDecay, i.e. .56, and each
    			// forwarding hop multiplies by .7 again: .392, .274, and so on.
    			ripple[i]=.8f*rippleDecay;
    		}else{
    			ripple[i] = 0;
    		}
    	}
    	
    	//activate neighbors
    	for(int j = 0; j <neighbors.Length;j++){
    		if(neighbors[j]>=0){
				controller.getGridItem(neighbors[j]).passItOn(arrayPos, ripple[j],ripple);
			}
    	}
    }
    
    public void passItOn(int source, float stim, float[] ripple){
    	// Ripples weaker than stimulusThresh stop here, so a ripple starting at .56 dies out after
    	// about eighteen forwards.
    	if(stim<stimulusThresh) return;
    	signalSource = source;
    	stimulation+=stim;
    	changeColor = true;
    	stimulusTime = Time.realtimeSinceStartup;
    	rippleParam = ripple;
    }
    
    public void justGlow(){
    	this.gameObject.GetComponent<Renderer>().material.SetColor("_GlowColor", new Color(1,1,1,1));
    }
    
    void Update(){
    	easeToTarget = .01f;
    	// Forwarding waits reactionTime (.05 s) after the last received stimulus, so the ripple
    	// spreads visibly cell by cell; it is held back while this cell is touched.
    	if(!mouseOn && changeColor &&  Time.realtimeSinceStartup-stimulusTime>reactionTime){
    		changeColor = false;
    		float[] ripple = new float[8];

    		if(rippleParam!=null){
    			for(int i=0; i<rippleParam.Length;i++){
    				ripple[i] = rippleParam[i]*rippleDecay;
    			}
			
    			for(int j =0; j<neighbors.Length;j++){
    				// Skipping signalSource keeps the ripple from bouncing straight back to the
    				// cell that sent it.
    				if(neighbors[j]>=0 && neighbors[j]!=signalSource){
    					controller.getGridItem(neighbors[j]).passItOn(arrayPos, ripple[j],ripple);
    				}
    			}
    		}
    	}
    	
    	if(!mouseOn){
    		// Glow falls by 15% per frame down to defaultGlow, e.g. 1 → .85 → .7225.
    		stimulation*=glowDecay;
    		if(stimulation<defaultGlow)
    			stimulation=defaultGlow;
    			
    		float wan =TapTimeout* Mathf.Sin(selfPhase*Mathf.PI+(Time.realtimeSinceStartup)*pulseSpeed);
    	}
    	
    	// Every wanderInterval seconds a new target is picked within wanderRange (±100) of
    	// initPosition in x and y, together with a new rotation, pulse mode and twitch time.
    	if(Time.realtimeSinceStartup-lastWander>wanderInterval){
    		pickWanderInterval();
    		lastWander=Time.realtimeSinceStartup;
    		targetPosition= new Vector3(initPosition.x+wanderRange*Random.Range(-1f,1f),initPosition.y+wanderRange*Random.Range(-1f,1f),initPosition.z);
    		targetRotation = Random.Range(0f, 360f);
    		easeToTarget = Random.Range(.001f,.01f);
    		
    		pulseMode = Random.Range(0,3);
    		twitchTime = Random.Range(TapTimeout,.5f);
    	}
    	
    	// Moves a fraction easeToTarget × smoothDeltaTime of the remaining distance, so the motion
    	// slows as the cell nears its target.
    	transform.position = transform.position +(targetPosition - transform.position)*easeToTarget*Time.smoothDeltaTime;
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, targetRotation)), Time.smoothDeltaTime);
    	
    	Vector3[] newVertices = mf.mesh.vertices;

    	
    	float myAmp;
    	// Integer Random.Range excludes its upper bound, so the assignments give pulseMode 0, 1 or
    	// 2: a fast sine, a slow sine, or a squared sawtooth.
    	if(pulseMode==0){
    		myAmp = .5f+.5f*Mathf.Sin(selfPhase*Mathf.PI+(Time.realtimeSinceStartup)*pulseSpeed*4f);
    	}else if(pulseMode==1){
    		myAmp = .5f+.5f*Mathf.Sin(selfPhase*Mathf.PI+(Time.realtimeSinceStartup)*pulseSpeed);
    	}else if(pulseMode==2){
    		// Squared sawtooth over 3×twitchTime within each second; e.g. with twitchTime .2 the
    		// period is .6, so at fractional time .45 the phase is .75 and the amplitude .5625,
    		// while at .7 the wrap gives .1667 and about .028.
    		float phase = (Time.realtimeSinceStartup%1f%(twitchTime*3f))/(twitchTime*3f);
    		myAmp = phase*phase;
    	}else{
    		float phase = (Time.realtimeSinceStartup%1f%(twitchTime))/(twitchTime);
    		myAmp = phase*phase;
    	}
    	// Assumes the mesh vertex count still matches initVerts from setupMorphTarget; z stays at
    	// its rest value.
    	for(int i = 0; i < newVertices.Length;i++){
    		float mx = initVerts[i].x + (vertMorph[i].x-initVerts[i].x)*myAmp;
    		float my = initVerts[i].y + (vertMorph[i].y-initVerts[i].y)*myAmp;
    		
    		newVertices[i]=new Vector3(mx,my,initVerts[i].z);
    	}
    	mf.mesh.vertices = newVertices; 
    }
}
}
