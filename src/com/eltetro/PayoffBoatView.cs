/*
 * Runs the boat bonus round: after a START event it scrolls islands and bubbles past the boat at
 * stepped speeds, counts popped bubbles as score, and after a fixed play time slows to a stop and
 * posts a scoreboard. The round moves START → RUN (OnPayoffStart) → END_READY (timer expired,
 * finish line spawned) → END (speed reached zero). Speed changes go out as VELOCITY_CHANGED events
 * on the board dispatcher, which OnEnable fetches and the other methods reuse. Islands, bubbles
 * and the finish line take their speed from speedLevels when they spawn. FixedUpdate drives island
 * recycling, the end timer, the slowdown and bubble spawning.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine.UI;
using System;

namespace com.eltetro{
public class PayoffBoatView : View {
	
	private enum State{
		START,
		RUN,
		END_READY,
		END
	}
	
	private State state;
	private Camera gameMainCamera;
	private GameObject boat;
	private GameObject birdPrefab;
	
	private GameObject foreground;
	private GameObject background;
	private GameObject scoreObject;
	private GameObject island;
	private GameObject water;
	private GameObject bubblePrefab;
	private GameObject backgroundHolder;
	private GameObject starField;
	private GameObject scorePopup;
	
	/// <summary>
	/// Four island prefabs, spawned in turn by CreateIsland through nextIslandIndex.
	/// </summary>
	private List<GameObject> islands;
	/// <summary>
	/// speedLevels and levels are read with the same index: once the score passes levels[i], the
	/// speed steps to the next entry of speedLevels.
	/// </summary>
	private List<float> speedLevels;
	private List<int> levels;
	private BoxCollider myBoxCollider;
	private int nextIslandIndex=0;
	
	/// <summary>
	/// Seconds between bubbles; it shrinks by 5% with each spawn, down to .1.
	/// </summary>
	private float bubbleInterval = 3f;
	private float playTime = 60f;
	private float waveSpeed=.1f;
	private float switchWaveSpeed = 4f;

	internal void init(){

	}

	private IEventDispatcher dispatcher;
	private StarsFieldView starsFieldClass;
	private bool readytoBubble;
	private bool randomOscMode;
	private int currentSpeedIndex;
	private float currentSpeed;
	public int score=0;
	private GUIText scoreText;
	private float nextBird;
	private float waterLevel;
	private float fullOrthoHeight;
	private float fullOrthoWidth;
	private float lastBubble;
	private float startTime;
	private float posPhase;
	private float lastSwitch;
	
	protected override void Start(){
		state=State.START;

		startTime = Time.time;
		readytoBubble=false;
		randomOscMode = false;
		lastSwitch = Time.realtimeSinceStartup;
		
		score=0;
		
		// Trace: OnPayoffStart raises the index to 1 (speed 3), and scores of 3, 7 and 13 raise it
		// to speeds 4, 5 and 6. After that the index stays at 4, so each pop above 20 sends speed
		// 6 again.
		levels = new List<int>(){0,2,6,12,20};

		speedLevels =new List<float>(){0f,3f,4f,5f,6f};
		currentSpeedIndex =0;
		
		water=GameObject.Find("foreground0");
		// Restores the water to the position Water2DView recorded, undoing any off-screen
		// placement.
		water.transform.position = water.GetComponent<Water2DView>().initPos;
		water.GetComponent<Collider>().enabled=true;

		gameMainCamera=GameBoardCamera.main;
		
		backgroundHolder = GameObject.Find("background");
		background =GameObject.Find("background0");
		foreground = GameObject.Find("foreground0");
		boat=GameObject.Find("boat complete group");
		boat.transform.position = new Vector3(boat.transform.position.x,boat.transform.position.y,boat.transform.position.z);

		if(water!=null){
			myBoxCollider = water.GetComponent<Collider>() as BoxCollider;
			// Water surface height is the y of the collider's extents point taken into world
			// space; bubbles, islands and the finish line are placed relative to it.
			waterLevel = water.transform.TransformPoint( myBoxCollider.extents ).y;
		}
		
		islands = new List<GameObject>();
		GameObject island0 = Resources.Load("payoffs/prefab/boat/island0",typeof(GameObject)) as GameObject;
		islands.Add(island0);
		island0 = Resources.Load("payoffs/prefab/boat/island1",typeof(GameObject)) as GameObject;
		islands.Add(island0);
		island0 = Resources.Load("payoffs/prefab/boat/island2",typeof(GameObject)) as GameObject;
		islands.Add(island0);
		island0 = Resources.Load("payoffs/prefab/boat/island3",typeof(GameObject)) as GameObject;
		islands.Add(island0);
		
		GameObject sideblockers = GameObject.Find("frame1Pieces");
		if(sideblockers)
			Destroy(sideblockers);
		
		GameObject topblockers = GameObject.Find("frame0Pieces");
		if(topblockers)
			Destroy(topblockers);
		
		// Puts the boat 100 units further along z than the foreground.
		boat.transform.localPosition = new Vector3(boat.transform.localPosition.x,boat.transform.localPosition.y,foreground.transform.position.z+100);
		
		bubblePrefab = Resources.Load("payoffs/prefab/boat/bubble",typeof(GameObject)) as GameObject;
		lastBubble = Time.realtimeSinceStartup;

		AddScoreBoardHud();
	}
	
	private void AddScoreBoardHud(){
		GameObject scoreObject = Resources.Load("payoffs/prefab/boat/scoreHud",typeof(GameObject)) as GameObject;
		GameObject hudInstance = (GameObject)Instantiate(scoreObject);
		hudInstance.transform.parent = gameObject.transform;
		
		scoreText = hudInstance.transform.Find("guitext").gameObject.GetComponent<GUIText>();
		scoreText.text="00";
	}
	
	void OnDisable(){
		// The listeners removed here mirror those added in OnEnable, so a disabled view gets no
		// bubble or start events.
		dispatcher = (strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher)GameScene.BOARD.contextDispatcher;
		dispatcher.RemoveListener(BoatPayoffEvent.BUBBLE_POPPED, onBubblePopped);
		dispatcher.RemoveListener(BoatPayoffEvent.BUBBLE_MISSED, onBubbleMissed);
		dispatcher.RemoveListener(BoatPayoffEvent.START, OnPayoffStart);
	}
	
	void OnEnable(){
		// dispatcher is assigned here, and IncreaseVelocity, FixedUpdate and EndGame depend on it.
		dispatcher = (strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher)GameScene.BOARD.contextDispatcher;
	    dispatcher.AddListener(BoatPayoffEvent.BUBBLE_POPPED, onBubblePopped);
		dispatcher.AddListener(BoatPayoffEvent.BUBBLE_MISSED, onBubbleMissed);
		dispatcher.AddListener(BoatPayoffEvent.START, OnPayoffStart);
	}
	
	private void OnPayoffStart(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt){
		
		// Only the first START counts; later ones are ignored once the round is running.
		if(state==State.START){
			
			state=State.RUN;
			startTime = Time.time;
			readytoBubble=true;
			
			SoundLoopData soundData = new SoundLoopData("hodown",playedsound, .4f, false, SoundLoopData.FadeMode.None, 0f, 1f, 1f );
			((IDispatcher)GameScene.MAIN.contextDispatcher).Dispatch(SoundLoopEvent.PLAY, soundData);
			
			// Visible width in world units from the orthographic camera; spawned objects start
			// just past it on x.
			fullOrthoHeight = gameMainCamera.orthographicSize*2.0f;
			fullOrthoWidth = fullOrthoHeight * gameMainCamera.aspect;
			
			// The island must exist before the first bubble, because initBubble checks for overlap
			// against it.
			CreateIsland();
			CreateBubble();
			IncreaseVelocity();
			
			
		}
		
	}
	
	protected override void OnDestroy(){
		Debug.Log("PayoffBoatView destroy");
	}
	
	public void startPayoff(){
		SoundEventData soundData = new SoundEventData("boatinstr",playedsound, -1f, "SoundFX", null, null );
		((IDispatcher)GameScene.MAIN.contextDispatcher).Dispatch(SoundEvent.PLAY, soundData);
	}
	
	private void CheckNextLevel(){
		// The comparison is strictly greater, so reaching a threshold exactly does not change the
		// speed.
		if(score>levels[currentSpeedIndex] ){
			IncreaseVelocity();
		}
		
	}
	
	private void IncreaseVelocity(){
		PayoffEventData velocityChangeData = new PayoffEventData();
		currentSpeedIndex++;
		// Clamped to the last entry, so extra calls keep the top speed instead of running past the
		// end of the list.
		currentSpeedIndex = (currentSpeedIndex<speedLevels.Count)?currentSpeedIndex:(speedLevels.Count-1);
		velocityChangeData.velocityValue = new Vector3(speedLevels[currentSpeedIndex],0f,0f);
		dispatcher.Dispatch(BoatPayoffEvent.VELOCITY_CHANGED, velocityChangeData); 
		
		// currentSpeed is the value FixedUpdate lowers during the slowdown.
		currentSpeed=speedLevels[currentSpeedIndex];
	}
	
	private void initBubble(GameObject bubble){
		float randY;
		// Until the interval reaches its floor, heights are uniform in
		// waterLevel..waterLevel+5000.
		if(!randomOscMode){
			randY = UnityEngine.Random.Range(waterLevel,(waterLevel+5000) );
		}else{
			//sort of a sin curve 
			float since = Time.realtimeSinceStartup-lastSwitch;
			if(since>switchWaveSpeed){
				lastSwitch=Time.realtimeSinceStartup;
				waveSpeed = .01f+UnityEngine.Random.Range(0f,.2f);
			}
			// posPhase wraps at 2, which is one full sine period once multiplied by PI; waveSpeed
			// is re-rolled to .01–.21 every switchWaveSpeed (4) seconds, changing how far the wave
			// moves between bubbles.
			posPhase+=waveSpeed;
			if(posPhase>2f) posPhase-=2f;
			// Height is waterLevel+2500 plus up to ±2800 (2000×1.4), so bubbles range from about
			// 300 below to 5300 above waterLevel.
			randY = waterLevel+2500f+2000*Mathf.Sin(posPhase*(Mathf.PI))*UnityEngine.Random.Range(.6f,1.4f);
		}

		

		
		Transform bubbleObject = bubble.transform.Find("bubbleObject");
		// Starts one bubble width past fullOrthoWidth on x, at the boat's depth.
		bubble.transform.position = new Vector3(fullOrthoWidth+bubbleObject.transform.GetComponent<Renderer>().bounds.size.x, randY,boat.transform.position.z);
		// A bubble overlapping the current island is lifted 2000 above its local y.
		if(bubbleObject.GetComponent<Renderer>().bounds.Intersects(island.GetComponent<Renderer>().bounds) ){
			bubble.transform.position = new Vector3(bubble.transform.position.x,bubble.transform.localPosition.y+2000f,bubble.transform.position.z);
		}
	}
	
	private void onBubblePopped(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt){
		SoundEventData soundData = new SoundEventData("boatcoin",playedsound, -1f, "SoundFX", null, null );
		((IDispatcher)GameScene.MAIN.contextDispatcher).Dispatch(SoundEvent.PLAY, soundData);
		
		
		// The sound still plays after the end, but the score only counts before END, and the speed
		// is not raised during the slowdown.
		if(state!=State.END){
			score++;
			string displayScore;
			// Pads to two digits: 5 shows as "05", 12 as "12".
			displayScore = (score>=10)? string.Empty + score:"0"+score;
			scoreText.text = displayScore;
			if(state!=State.END_READY)
				CheckNextLevel();
		}
	}
	
	
	
	private void onBubbleMissed(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt){
		PayoffEventData data = evt.data as PayoffEventData;
		BubbleView bubbleView= data.view as BubbleView;
		GameObject bubble = bubbleView.transform.gameObject;
		Destroy(bubble);
	}
	
	void FixedUpdate(){
		if(state!=State.END){
			//for island loop
			if(island!=null){
				// An island that has scrolled past x = 0 is replaced by the next prefab in the
				// cycle, which keeps one island in play.
				if(island.transform.position.x < 0){
					
					Destroy(island);
					CreateIsland();
				}
			}
			
			// After playTime (60 s) of running, the finish line is spawned once and the slowdown
			// begins.
			if(state==State.RUN && Time.time - startTime>playTime){
				state = State.END_READY;
				CreateFinishLine();
				
			}
			
			if(state==State.END_READY){
				// Speed drops by .0009 per fixed step; from 6 that takes about 6,667 steps,
				// roughly 133 s at a 0.02 s fixed step.
				currentSpeed -= .0009f;
				PayoffEventData velocityChangeData = new PayoffEventData();
				velocityChangeData.velocityValue = new Vector3(currentSpeed,0f,0f);
				dispatcher.Dispatch(BoatPayoffEvent.VELOCITY_CHANGED, velocityChangeData); 
				
				
				if(currentSpeed<=0f){
					EndGame();
				}
			}
			
			// readytoBubble is set in OnPayoffStart and never cleared, so bubbles keep spawning
			// through the slowdown until END.
			if(readytoBubble){
				float elapsed = Time.realtimeSinceStartup - lastBubble;
				if(elapsed>bubbleInterval){
					CreateBubble();
					lastBubble=Time.realtimeSinceStartup;
					
					bubbleInterval*=.95f; //start exponential interval decrease
					bubbleInterval = Mathf.Max(bubbleInterval, .1f);
					// Mathf.Max returns the floor exactly, so this equality detects it; from 3 s
					// the floor is reached on the 67th timed spawn.
					if(bubbleInterval==.1f){
						randomOscMode=true;
					}
				}
			}
		}
		
	}

	private void EndGame(){

		// Setting END first stops FixedUpdate's work and keeps pops from scoring.
		state=State.END;
		PayoffEventData velocityChangeData = new PayoffEventData();
		velocityChangeData.velocityValue = new Vector3(0f,0f,0f);
		dispatcher.Dispatch(BoatPayoffEvent.VELOCITY_CHANGED, velocityChangeData);


		// The popup request carries this view, the final score and the scoreboard prefab to
		// whatever handles ADD_SCOREBOARD_POPUP.
		PayoffEventData evt = new PayoffEventData();
		evt.view = this;
		evt.score = score;
		
		evt.prefab = Resources.Load("payoffs/prefab/boat/scoreboardPopup",typeof(GameObject)) as GameObject;
		
		dispatcher.Dispatch(GameBoardEvent.ADD_SCOREBOARD_POPUP, evt); 
		SoundEventData soundData = new SoundEventData("youvereached",playedsound, -1f, "SoundFX", null, null );
		((IDispatcher)GameScene.MAIN.contextDispatcher).Dispatch(SoundEvent.PLAY, soundData);
	}

	/// <summary>
	/// Empty callback handed to the sound data objects.
	/// </summary>
	private void playedsound(){
		
	}
	
	private void CreateFinishLine(){
		GameObject finishlinePrefab = Resources.Load("payoffs/prefab/boat/finishline",typeof(GameObject)) as GameObject;
		GameObject finishline = (GameObject)Instantiate(finishlinePrefab);
		finishline.name = "finishline";
		// The finish line moves at the current level's speed and starts one island width past the
		// visible width, 400 above the water.
		finishline.GetComponent<FinishlineView>().initWithVelocity(new Vector3(speedLevels[currentSpeedIndex],0,0));
		finishline.transform.parent = backgroundHolder.transform;
		finishline.transform.position = new Vector3(fullOrthoWidth+island.transform.GetComponent<Renderer>().bounds.size.x,waterLevel+400,boat.transform.position.z);
		
	}
	
	private void CreateIsland(){
		// Spawned under the background holder at water level, one own width past the visible
		// width; the index then wraps, e.g. 3 → 0 with four prefabs.
		island = (GameObject)Instantiate(islands[nextIslandIndex]);
		island.name="island";
		island.GetComponent<IslandView>().initWithVelocity(new Vector3(speedLevels[currentSpeedIndex],0,0));
		island.transform.parent = backgroundHolder.transform;
		island.transform.position = new Vector3(fullOrthoWidth+island.transform.GetComponent<Renderer>().bounds.size.x,waterLevel,background.transform.position.z);
		nextIslandIndex++;
		nextIslandIndex%=islands.Count;
	}
	
	private void CreateBubble(){
		GameObject bubble= (GameObject)Instantiate(bubblePrefab);
		bubble.GetComponent<BubbleView>().initWithVelocity(new Vector3(speedLevels[currentSpeedIndex],0,0));
		bubble.transform.parent = backgroundHolder.transform;
		initBubble(bubble);
	}

}
}
