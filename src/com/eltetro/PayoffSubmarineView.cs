/*
 * Runs a timed side-scrolling submarine round. Start clears the earlier board groups, builds two
 * cave segments of wave-shaped wall meshes with matching box colliders, and adds a score display.
 * startPayoff plays a dive tween, and after diveTime seconds SubArrive sets isMoving, so Update
 * begins scrolling both segments left. Update regenerates whichever segment has fully left the
 * view and places it behind the other. Once interacted() is called, the walls start to undulate
 * and jellies and coins spawn past the right edge. After playTime seconds a finish line is placed,
 * the scroll decelerates to zero, and EndGame dispatches the score popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;

namespace com.eltetro
{
	/// <summary>
	/// Holds all round state; Start hands this instance to the sub's SubView as its controller.
	/// </summary>
	public class PayoffSubmarineView : EventView {
		/// <summary>
		/// RUN until playTime passes, END_READY while the scroll decelerates after the finish line
		/// is placed, and END once EndGame has run; in END, Update skips all of its per-frame work.
		/// </summary>
		private enum State
		{
			RUN, END_READY, END
		}
		/// <summary>
		/// Seconds for the dive tweens in StartSubDive, and also the delay before SubArrive starts
		/// the scroll.
		/// </summary>
		private float diveTime = 5.0f;

		private State state;
		private float caveHeight = 700.0f; //not sure how high the caves top and bottom are. presumably: 600.0f;
		public float cavewidth = 4300.0f; // wider than this and you will see the empty scene they are currenlty inserted in
		/// <summary>
		/// With cavewidth 4300 the view spans x from -94 to 4206; segments are parked at 4206 when
		/// first shaped and are recycled once they pass -4394.
		/// </summary>
		private float caveCenterX = 2056.0f; // assuming the center of the cave vertically is in the center of the scene
		
		private ArrayList jellyList;
		private GameObject jelly1Prefab;	
		private GameObject coinPrefab;	

		private GameObject sub;
		private SubView subView;
		private GameObject background0;
		private GameObject caveA;
		private GameObject caveATop;
		private GameObject caveABottom;
		private GameObject caveB;
		private GameObject caveBTop;
		private GameObject caveBBottom;
		private GameObject hintTop;
		private GameObject hintBottom;
		
		private GameObject finishline;
		
		private GameObject jellies;
		private List<GameObject> jellyHoldList;
		private GameObject coinHolder;
		private List<GameObject> coinHoldList;

		/// <summary>
		/// Columns per cave segment: each wall mesh gets this many subdivisions and ticksPerBlock +
		/// 1 = 16 colliders, each cavewidth / 15 ≈ 286.7 units wide.
		/// </summary>
		private int ticksPerBlock = 15;
		/// <summary>
		/// Wave phase step per column; it is re-derived for every column in initCaveA/initCaveB and
		/// drifts toward a random target between 0.05 and 0.25.
		/// </summary>
		private float speed = 0.1f;
		/// <summary>
		/// Target scroll per Update call; internalSpeed climbs back to it after a collision or
		/// takeover.
		/// </summary>
		private float scrollSpeed = 20;

		private GameObject caveAColliderHolder;
		private List<BoxCollider> caveATopColliders;
		private List<BoxCollider> caveABottomColliders;
		private GameObject caveBColliderHolder;
		private List<BoxCollider> caveBTopColliders;
		private List<BoxCollider> caveBBottomColliders;
		
		/// <summary>
		/// Wave phase shared by both segments and carried across calls, so consecutive segments
		/// continue the same sine wave.
		/// </summary>
		private float tickPosition = 0.0f;
		private int onscreen;
		private bool isMoving = false;

		private float waveSpeedTime = 10f; // how long before change in wavespeed occurs
		/// <summary>
		/// Speed, amplitude and ampdiff each move linearly from their start value by their delta
		/// over their Time in columns, then draw a new random target and restart from the value
		/// reached.
		/// </summary>
		private float startWaveSpeed = 0.1f;
		private float waveSpeedCounter = 0f;
		private float deltaWaveSpeed = 0f;

		private float waveAmpTime = 30f; // how long before change in wave amplitude occurs
		private float startWaveAmp = 500; // amplitude of wave
		private float waveAmpCounter = 0f;
		private float deltaWaveAmp = 0f;

		private float ampdiff = 10; // difference between top wall and bottom wall amplitude;
		private float ampdiffTime = 60f; // how long before change in amplitude occurs
		private float ampdiffCounter = 0f;
		private float startAmpDiff = 0f;
		private float deltaAmpDiff = 0f;

		/// <summary>
		/// Values of distance at the last jelly and coin spawn; Update compares distance minus
		/// these against the intervals.
		/// </summary>
		private float lastjelly;
		private float jellyinterval = 5000; // how long between jellyfish you want
		private float lastcoin;
		private float coininterval = 5000; // how long between coins you want


		public Camera boardCam;
		/// <summary>
		/// Camera rest position captured in SubArrive; the screen shake offsets from it and
		/// restores it.
		/// </summary>
		private Vector3 boardCamInitPos;
		/// <summary>
		/// Maximum shake offset in units, fading to zero over camjitterTime seconds from
		/// camjitterStart.
		/// </summary>
		private float camjitter = 100;
		private float camjitterTime = 0.5f;
		private float camjitterStart;
		/// <summary>
		/// The scroll actually applied each call to caves, pickups and the finish line; it is set
		/// to 0 on collisions and takeovers and then ramped back toward scrollSpeed.
		/// </summary>
		private float internalSpeed = 0;
		/// <summary>
		/// Realtime of the last takeover; subView.takeover is cleared once takeoverTime seconds
		/// have passed since then.
		/// </summary>
		private float takeoverStart = 0;
		private float takeoverTime = 1;
		/// <summary>
		/// Scroll accumulated from internalSpeed since SubArrive; it drives the hint and the spawn
		/// intervals.
		/// </summary>
		private float distance = 0;
		
		/// <summary>
		/// Time.time at Start; playTime is measured from here, so the dive counts toward the 60
		/// seconds.
		/// </summary>
		private float startTime;
		private float playTime = 60; // how long the boat rides
		private bool hintshowing = false;
		private bool doneHint = false;
		public int score = 0;
		GUIText scoreText;
		/// <summary>
		/// Value of distance when interacted() was called; jellies wait until 50 units of scroll
		/// past it.
		/// </summary>
		private float pointInteracted = 0;

		/// <summary>
		/// Both are set by interacted(): until then nothing spawns, and while straight is true the
		/// wave amplitude is held at its start value of 0. OnEnable resets both.
		/// </summary>
		private bool spawn = false;
		private bool straight = true;
		
		/// <summary>
		/// Resets round state, removes earlier board groups and any cave or pickup holders from a
		/// previous run, and wires the sub before building anything. The sub must be found before
		/// buildCave, because the segments take the sub's z.
		/// </summary>
		protected override void Start()
		{
			state = State.RUN;
			score = 0;
			startTime = Time.time;

			Destroy(GameObject.Find("first group"));
			Destroy(GameObject.Find("back wall group"));
			Destroy(GameObject.Find("frame0Slotsp"));
			Destroy(GameObject.Find("frame1Slots"));
			// Destroys holders left by an earlier Start on this instance before new ones are
			// created below.
			Destroy(caveA);
			Destroy(caveB);
			Destroy(jellies);
			Destroy(coinHolder);

			boardCam = GameBoardCamera.main;
			sub = GameObject.Find("last group");
			subView = sub.GetComponent<SubView>();
			subView.controller = this;
			
			background0 = GameObject.Find("background0");
			GameObject slots2 = GameObject.Find("group2");			
			if(slots2 != null) Destroy(slots2);
			GameObject slots3 = GameObject.Find("group3");			
			if(slots3 != null) Destroy(slots3);
			
			jelly1Prefab = Resources.Load( "puzzles/submarine/pieces/jelly static 1", typeof(GameObject)) as GameObject;	
			coinPrefab = Resources.Load( "payoffs/prefab/boat/bubble", typeof(GameObject)) as GameObject;

			// The holders and lists must exist before Update scrolls and prunes them.
			initCoinList();
			initJellyList();

			prepSub();
			buildCave();
			
			lastjelly = Time.realtimeSinceStartup;
			hintshowing = false;

			AddScoreBoardHud();
		}


		/// <summary>
		/// Points the inherited dispatcher at the board context's dispatcher, which EndGame uses
		/// for the zero VELOCITY_CHANGED event.
		/// </summary>
		new private void OnDisable()
		{
			dispatcher = GameScene.BOARD.contextDispatcher;
		}

		/// <summary>
		/// Each enable starts with a straight, pickup-free cave and lets the hint show again.
		/// </summary>
		new private void OnEnable()
		{
			spawn = false;
			straight = true;
			doneHint = false;
		}

		/// <summary>
		/// Dispatches a zero velocity, then asks the board to show the scoreboard popup carrying
		/// the final score and this view.
		/// </summary>
		void EndGame()
		{
			state = State.END;
			PayoffEventData pedata = new PayoffEventData();
			pedata.velocityValue = new Vector3(0f, 0f, 0f);
			dispatcher.Dispatch(BoatPayoffEvent.VELOCITY_CHANGED, pedata);
			
			PayoffEventData ped = new PayoffEventData();
			ped.view = this;
			ped.score = this.score;
			ped.prefab = Resources.Load( "payoffs/prefab/submarine/scoreboardPopup", typeof(GameObject)) as GameObject;			
			GameScene.BOARD.contextDispatcher.Dispatch(GameBoardEvent.ADD_SCOREBOARD_POPUP, ped);
			this.PlaySound("youvereached");

		}
		/// <summary>
		/// Instantiates the score HUD under this view and keeps the GUIText on its child named
		/// guitext, which hitCoin updates.
		/// </summary>
		void AddScoreBoardHud()
		{
			GameObject prefabScore = Resources.Load( "payoffs/prefab/submarine/scoreHud", typeof(GameObject)) as GameObject;
			var go = (GameObject) Instantiate(prefabScore);
			go.transform.parent = this.transform;
			scoreText = go.transform.Find ("guitext").gameObject.GetComponent<GUIText>();
			scoreText.text = "00";
		}

		/// <summary>
		/// Shows two copies of the hint prefab, the lower one flipped vertically by negating its y
		/// scale, and schedules RemoveHint after 5 seconds. Meanwhile Update keeps both copies at
		/// the sub's x, and doneHint stops the hint from being shown again.
		/// </summary>
		void ShowHint()
		{
			doneHint = true;

			GameObject hint = Resources.Load( "payoffs/prefab/boat/hint", typeof(GameObject)) as GameObject;
			hintTop = (GameObject) Instantiate(hint);
			hintTop.transform.parent = this.transform;
			hintTop.transform.position = new Vector3(3651, -940,  transform.position.z - 2);
			hintBottom = (GameObject) Instantiate(hint);
			hintBottom.transform.parent = this.transform;
			hintBottom.transform.localScale = new Vector3(hintBottom.transform.localScale.x, hintBottom.transform.localScale.y * -1, hintBottom.transform.localScale.z);
			hintBottom.transform.localPosition = new Vector3(3651, -2081, -2f);
			hintshowing = true;

			Invoke("RemoveHint",5);
		}
		/// <summary>
		/// Guarded by hintshowing, so a scheduled call does nothing if the hint is already gone.
		/// </summary>
		public void RemoveHint()
		{
			if(hintshowing)
			{
				hintshowing = false;
				Destroy(hintTop);
				Destroy(hintBottom);
			}
		}

		/// <summary>
		/// Creates an empty child holder and a fresh list; initCoin caps the list at 10 live coins.
		/// </summary>
		void initCoinList()
		{
			coinHolder = new GameObject();
			coinHolder.transform.parent = transform;
			coinHoldList = new List<GameObject>();
		}
		void initJellyList()
		{
			jellies = new GameObject();
			jellies.transform.parent = transform;
			jellyHoldList = new List<GameObject>();
		}
		/// <summary>
		/// Enables the sub's collider so it takes part in collisions during the round.
		/// </summary>
		void prepSub()
		{
			sub.GetComponent<Collider>().enabled = true;
		}

		/// <summary>
		/// Builds segments A and B, each with a bottom and a top wall plane of cavewidth by
		/// caveHeight split into ticksPerBlock columns, plus one BoxCollider per vertex column per
		/// wall. initCaveA/initCaveB then shape the walls, and B is placed one cavewidth right of A
		/// so the two tile. At start A sits at x 4206 and B at 8506, so both scroll in from the
		/// right and the view begins open.
		/// </summary>
		void buildCave()
		{
			// lets build the upper wall and lower wall out of meshes so we can make it close up and to be sure we have enough polygons to build the shape (form does not change shape dynamically)
			// also very fast
			// upper wall
			caveA = new GameObject();
			caveA.transform.parent = transform;

			caveABottom = MeshTools.makePlaneNotCentered(cavewidth, caveHeight, ticksPerBlock, 1);
			caveABottom.GetComponent< Renderer >().material.color = new Color(1.0F, 1.0F, 1.0F, 1.0F); 
			caveABottom.GetComponent< Renderer >().material = (Material) Resources.Load("materials/cavewalls");
			caveABottom.transform.parent = caveA.transform;
			// Both planes share the left x caveCenterX - cavewidth/2 = -94; the bottom plane sits
			// at y -3063 and the top one at -2 - caveHeight = -702.
			caveABottom.transform.position = new Vector3(caveCenterX-cavewidth/2, -3063, 1);
			caveATop = MeshTools.makePlaneNotCentered(cavewidth, caveHeight, ticksPerBlock, 1);
			caveATop.GetComponent< Renderer >().material.color = new Color(1.0F, 1.0F, 1.0F, 1.0F); 
			caveATop.GetComponent< Renderer >().material = (Material) Resources.Load("materials/cavewalltop");
			caveATop.transform.parent = caveA.transform;
			caveATop.transform.position = new Vector3(caveCenterX-cavewidth/2, -2 - caveHeight, 1);

			caveB = new GameObject();
			caveB.transform.parent = transform;
			caveBBottom = MeshTools.makePlaneNotCentered(cavewidth, caveHeight, ticksPerBlock, 1);
			caveBBottom.GetComponent< Renderer >().material.color = new Color(1.0F, 1.0F, 1.0F, 1.0F); 
			caveBBottom.GetComponent< Renderer >().material = (Material) Resources.Load("materials/cavewalls");
			caveBBottom.transform.parent = caveB.transform;
			caveBBottom.transform.position = new Vector3(caveCenterX-cavewidth/2, -3063, 1);
			caveBTop = MeshTools.makePlaneNotCentered(cavewidth, caveHeight, ticksPerBlock, 1);
			caveBTop.GetComponent< Renderer >().material.color = new Color(1.0F, 1.0F, 1.0F, 1.0F); 
			caveBTop.GetComponent< Renderer >().material = (Material) Resources.Load("materials/cavewalltop");
			caveBTop.transform.parent = caveB.transform;
			caveBTop.transform.position = new Vector3(caveCenterX-cavewidth/2, -2 - caveHeight, 1);
			
			
			
			// now for every bit of wall we want a collider, so we know where the walls are independant of rendering. Wall collider objects are held in class lists
			caveAColliderHolder= new GameObject();
			caveAColliderHolder.transform.parent = caveA.transform;
			caveATopColliders = new List<BoxCollider>();
			caveABottomColliders = new List<BoxCollider>();
			caveBColliderHolder= new GameObject();
			caveBColliderHolder.transform.parent = caveB.transform;
			caveBTopColliders = new List<BoxCollider>();
			caveBBottomColliders = new List<BoxCollider>();

			// 286.67 units per column for 4300 / 15.
			float ticksize = cavewidth/ticksPerBlock;

			// Inclusive loop: 16 colliders per wall, one per vertex column, at offsets 0, 286.67
			// and so on up to 4300.
			for(var i = 0; i <= ticksPerBlock; i++)
			{
				GameObject tickA = new GameObject();
				// Parented under the segment's holder, so moving caveA carries its colliders with
				// it.
				tickA.transform.parent = caveAColliderHolder.transform;
				BoxCollider colliderA = tickA.AddComponent(typeof(BoxCollider)) as BoxCollider;
				colliderA.size = new Vector3(ticksize,caveHeight,ticksize);
				// Top colliders hang below the top plane's origin and bottom colliders rest above
				// the bottom plane's origin; initCaveA/initCaveB then rewrite their heights and y
				// per column.
				colliderA.transform.position = new Vector3(caveATop.transform.position.x + ticksize * i, caveATop.transform.position.y - caveHeight / 2, caveATop.transform.position.z);
				caveATopColliders.Add(colliderA);

				GameObject tickB = new GameObject();
				tickB.transform.parent = caveAColliderHolder.transform;
				BoxCollider colliderB = tickB.AddComponent(typeof(BoxCollider)) as BoxCollider;
				colliderB.size = new Vector3(ticksize,caveHeight,ticksize);
				colliderB.transform.position = new Vector3(caveABottom.transform.position.x + ticksize * i,caveABottom.transform.position.y + caveHeight /2, caveABottom.transform.position.z);
				caveABottomColliders.Add(colliderB);

				GameObject tickC = new GameObject();
				tickC.transform.parent = caveBColliderHolder.transform;
				BoxCollider colliderC = tickC.AddComponent(typeof(BoxCollider)) as BoxCollider;
				colliderC.size = new Vector3(ticksize,caveHeight,ticksize);
				colliderC.transform.position = new Vector3(caveBTop.transform.position.x + ticksize * i, caveBTop.transform.position.y - caveHeight / 2, caveBTop.transform.position.z);
				caveBTopColliders.Add(colliderC);

				GameObject tickD = new GameObject();
				tickD.transform.parent = caveBColliderHolder.transform;
				BoxCollider colliderD = tickD.AddComponent(typeof(BoxCollider)) as BoxCollider;
				colliderD.size = new Vector3(ticksize,caveHeight,ticksize);
				colliderD.transform.position = new Vector3(caveBBottom.transform.position.x + ticksize * i, caveBBottom.transform.position.y + caveHeight /2, caveBBottom.transform.position.z);
				caveBBottomColliders.Add(colliderD);
			}


			initCaveA();
			initCaveB();
			// initCaveB parks B at the same x as A; this moves B one cavewidth to the right of A.
			caveB.transform.position = new Vector3(caveA.transform.position.x + cavewidth, caveB.transform.position.y, caveB.transform.position.z);
		}
		
		/// <summary>
		/// For each of the 16 columns, advances the shared wave phase, updates the three drifting
		/// wave parameters and gives the top and bottom vertex the same wave offset. It then
		/// resizes both colliders to the new edges. Vertex edits take effect only when the arrays
		/// are assigned back at the end.
		/// </summary>
		private void initCaveA() // function that can reposition and change randomly the upper wall and the lower wall on the same X locations
		{
			// Update overrides this x right after recycling, so this position only holds for the
			// first build.
			caveA.transform.position = new Vector3(caveCenterX-cavewidth/2 + cavewidth, caveA.transform.position.y, sub.transform.position.z);
			
			float amplitude = 500f;
			float bump = 100f;

			MeshFilter filterBottom = (MeshFilter) caveABottom.GetComponent(typeof(MeshFilter));
			// MeshFilter.mesh gives this object its own mesh instance, so A and B are shaped
			// independently.
			Mesh meshBottom = filterBottom.mesh;
			Vector3[] verBottom = meshBottom.vertices;

			MeshFilter filterTop = (MeshFilter) caveATop.GetComponent(typeof(MeshFilter));
			Mesh meshTop = filterTop.mesh;
			Vector3[] verTop = meshTop.vertices;
			
			
			// Steps back one phase step so the first column reuses the phase of the previous
			// call's last column, which lies at the same x; this keeps the sine part of the seam
			// continuous.
			tickPosition = tickPosition - speed;
			for(var i = 0; i <= ticksPerBlock; i++)
			{
				// wave speed
				speed = startWaveSpeed + deltaWaveSpeed * waveSpeedCounter / waveSpeedTime;
				// The counter resets once it passes 10, that is after 11 columns, and the new
				// target is 0.05 + 0.2 * r. Until the first reset the delta is 0, so speed stays
				// at 0.1.
				waveSpeedCounter++;
				if(waveSpeedCounter > waveSpeedTime)
				{
					waveSpeedCounter = 0f;
					deltaWaveSpeed = 0.05f +  0.2f * Random.Range(0.0f,1.0f) -speed;
					startWaveSpeed = speed;
				}

				// wave amplitude
				amplitude = startWaveAmp + deltaWaveAmp * waveAmpCounter / waveAmpTime;
				// While straight is set, startWaveAmp is zeroed and the counter is frozen.
				// Amplitude is then only deltaWaveAmp * waveAmpCounter / waveAmpTime, which stays
				// 0 until interacted() has first let the counter run.
				if(straight)
				{
					startWaveAmp = 0;
				}
				else
				{
					waveAmpCounter++;
					if(waveAmpCounter > waveAmpTime)
					{
						waveAmpCounter = 0f;
						// New target is 100 + 700 * r, between 100 and 800, reached over the next
						// 30 columns.
						deltaWaveAmp = 100f + 700f *  Random.Range(0.0f,1.0f) - amplitude;
						startWaveAmp = amplitude;
					}
				}

				// wave differences
				ampdiff = startAmpDiff + deltaAmpDiff * ampdiffCounter / ampdiffTime;
				// Drifts to a target between -300 and 250 over 60 columns. It is subtracted from
				// the top vertex and added to the bottom one, so the gap FindTop/FindBottom report
				// at one column is 1663 - 2 * ampdiff: 2263 at -300 and 1163 at 250.
				ampdiffCounter++;
				if(ampdiffCounter > ampdiffTime)
				{
					ampdiffCounter = 0f;
					deltaAmpDiff = -300f +  550f * Random.Range(0.0f,1.0f) - ampdiff;
					startAmpDiff = ampdiff;
				}

				// Offset by ticksPerBlock + 1 = 16, so the bottom wall edits vertices 16 to 31
				// while the top wall edits 0 to 15.
				int ii = ticksPerBlock + 1+i;
				float vx = tickPosition * Mathf.PI;
				// sin(pi * t / 2) repeats every 4 units of phase; at the starting step of 0.1 per
				// column, one wave spans 40 columns.
				float vy = amplitude * Mathf.Sin(vx/2);
				// The integer overload of Random.Range excludes its maximum, so this yields -1 or
				// 0 and randy is -100 or 0; both walls get the same value.
				float randy = bump * Random.Range(-1,1);

				
				// set the vertext position of the upper wall mesh
				verTop[i].y = -ampdiff +vy + randy;
				// modify the size and position of the corresponding collider
				caveATopColliders[i].size = new Vector3(caveATopColliders[i].size.x, caveHeight - verTop[i].y, caveATopColliders[i].size.z);
				// The box centre goes to -size.y / 2, so the lower edge FindTopAtPosition computes
				// is -size.y, that is caveHeight minus the vertex y below zero.
				caveATopColliders[i].transform.position = new Vector3(caveATopColliders[i].transform.position.x,-caveATopColliders[i].size.y/2,caveATopColliders[i].transform.position.z);
				
				// set the vertext position of the lower wall mesh
				verBottom[ii].y = ampdiff + caveHeight +vy + randy;
				// The box grows upward from the bottom plane's y by the vertex y;
				// FindBottomAtPosition reads its upper edge as that plane y plus size.y.
				caveABottomColliders[i].size = new Vector3(caveABottomColliders[i].size.x,verBottom[ii].y,caveABottomColliders[i].size.z);
				caveABottomColliders[i].transform.position = new Vector3(caveABottomColliders[i].transform.position.x,caveABottom.transform.position.y+caveABottomColliders[i].size.y/2, caveABottomColliders[i].transform.position.z);

				tickPosition = tickPosition + speed;
			}
			
			// push the mesh data back into the wall meshes
			meshBottom.vertices=verBottom;
			// Assigning the arrays back updates the rendered walls; the colliders were already
			// changed inside the loop.
			meshTop.vertices=verTop;
		}
		/// <summary>
		/// Same as initCaveA for segment B, sharing the phase and wave state, so a regenerated
		/// segment continues the wave where the other left off. It also copies caveA's y.
		/// </summary>
		private void initCaveB() // function that can reposition and change randomly the upper wall and the lower wall on the same X locations
		{
			caveB.transform.position = new Vector3(caveCenterX-cavewidth/2 + cavewidth, caveA.transform.position.y, sub.transform.position.z);
			
			float amplitude = 500f;
			float bump = 100f;

			MeshFilter filterBottom = (MeshFilter) caveBBottom.GetComponent(typeof(MeshFilter));
			Mesh meshBottom = filterBottom.mesh;
			Vector3[] verBottom = meshBottom.vertices;
			
			MeshFilter filterTop = (MeshFilter) caveBTop.GetComponent(typeof(MeshFilter));
			Mesh meshTop = filterTop.mesh;
			Vector3[] verTop = meshTop.vertices;
			
			
			tickPosition = tickPosition - speed;
			for(var i = 0; i <= ticksPerBlock; i++)
			{

				// wave speed
				speed = startWaveSpeed + deltaWaveSpeed * waveSpeedCounter / waveSpeedTime;
				waveSpeedCounter++;
				if(waveSpeedCounter > waveSpeedTime)
				{
					waveSpeedCounter = 0f;
					deltaWaveSpeed = 0.05f +  0.2f * Random.Range(0.0f,1.0f) -speed;
					startWaveSpeed = speed;
				}
				
				// wave amplitude
				amplitude = startWaveAmp + deltaWaveAmp * waveAmpCounter / waveAmpTime;
				if(straight)
				{
					startWaveAmp = 0;
				}
				else
				{
					waveAmpCounter++;
					if(waveAmpCounter > waveAmpTime)
					{
						waveAmpCounter = 0f;
						deltaWaveAmp = 100f + 700f *  Random.Range(0.0f,1.0f) - amplitude;
						startWaveAmp = amplitude;
					}
				}

				
				// wave differences
				ampdiff = startAmpDiff + deltaAmpDiff * ampdiffCounter / ampdiffTime;
				ampdiffCounter++;
				if(ampdiffCounter > ampdiffTime)
				{
					ampdiffCounter = 0f;
					deltaAmpDiff = -300f +  550f * Random.Range(0.0f,1.0f) - ampdiff;
					startAmpDiff = ampdiff;
				}

				
				int ii = ticksPerBlock + 1+i;
				float vx = tickPosition * Mathf.PI;
				float vy = amplitude * Mathf.Sin(vx/2);
				
				float randy = bump * Random.Range(-1,1);
				
				// set the vertext position of the upper wall mesh
				verTop[i].y = -ampdiff +vy + randy;
				// modify the size and position of the corresponding collider
				caveBTopColliders[i].size = new Vector3(caveBTopColliders[i].size.x, caveHeight - verTop[i].y, caveBTopColliders[i].size.z);
				caveBTopColliders[i].transform.position = new Vector3(caveBTopColliders[i].transform.position.x,-caveBTopColliders[i].size.y/2,caveBTopColliders[i].transform.position.z);
				
				// set the vertext position of the lower wall mesh
				verBottom[ii].y = ampdiff + caveHeight +vy + randy;
				caveBBottomColliders[i].size = new Vector3(caveBBottomColliders[i].size.x,verBottom[ii].y,caveBBottomColliders[i].size.z);
				caveBBottomColliders[i].transform.position = new Vector3(caveBBottomColliders[i].transform.position.x,caveBBottom.transform.position.y+caveBBottomColliders[i].size.y/2, caveBBottomColliders[i].transform.position.z);
				
				tickPosition = tickPosition + speed;
			}

			// push the mesh data back into the wall meshes
			meshBottom.vertices=verBottom;
			meshTop.vertices=verTop;
		}
		/// <summary>
		/// Picks the segment whose x range strictly contains point.x, turns the offset into a
		/// column index with floor, and returns the top centre of that bottom collider. Example:
		/// with a segment at 4206 and point.x 4306, the index is floor(100 / 286.67) = 0. If
		/// neither segment covers the x, as before the caves scroll in, it returns a point 1000
		/// below caveA at caveCenterX.
		/// </summary>
		private Vector3 FindBottomAtPosition(Vector3 point) // return the location of the top of the lower wall at a specfic x location
		{
			float lookX = point.x;

			List<BoxCollider> caveBottomColliders = null;
			GameObject caveToUse = null;

			bool noCave = false;
			if(caveA.transform.position.x < lookX && lookX < caveA.transform.position.x + cavewidth)
			{
				caveBottomColliders = caveABottomColliders;
				caveToUse = caveA;
				
			}
			else if (caveB.transform.position.x < lookX && lookX < caveB.transform.position.x + cavewidth)
			{
				caveBottomColliders = caveBBottomColliders;
				caveToUse = caveB;
			}
			else
			{
				noCave = true;
			}

			if(!noCave)
			{
				float ticksize = cavewidth/ticksPerBlock;
				int replacement = Mathf.FloorToInt((lookX - caveToUse.transform.position.x) / ticksize);
				BoxCollider crock = caveBottomColliders[replacement];
				Vector3 topOfBottomRock = new Vector3(crock.transform.position.x, crock.transform.position.y + crock.size.y/2,crock.transform.position.z);
				
				return topOfBottomRock;
			}
			
			return new Vector3(caveCenterX, caveA.transform.position.y - 1000, sub.transform.position.z);
			
		}
		/// <summary>
		/// Mirror of FindBottomAtPosition for the upper wall, returning the lower edge of the top
		/// collider. The uncovered case returns the same fallback point, so a gap computed from the
		/// two is then 0.
		/// </summary>
		private Vector3 FindTopAtPosition(Vector3 point) // return the location of the bottom of        the upper     wall at a specfic x location
		{
			float lookX = point.x;
			
			List<BoxCollider> caveTopColliders = null;
			GameObject caveToUse = null;
			
			bool noCave = false;
			if(caveA.transform.position.x < lookX && lookX < caveA.transform.position.x + cavewidth)
			{
				caveTopColliders = caveATopColliders;
				caveToUse = caveA;
				
			}
			else if (caveB.transform.position.x < lookX && lookX < caveB.transform.position.x + cavewidth)
			{
				caveTopColliders = caveBTopColliders;
				caveToUse = caveB;
			}
			else
			{
				noCave = true;
			}
			
			if(!noCave)
			{
				float ticksize = cavewidth/ticksPerBlock;
				int replacement = Mathf.FloorToInt((lookX - caveToUse.transform.position.x) / ticksize);
				BoxCollider crock = caveTopColliders[replacement];
				Vector3 bottomOfTopRock = new Vector3(crock.transform.position.x, crock.transform.position.y - crock.size.y/2,crock.transform.position.z);
				
				return bottomOfTopRock;
			}
			return new Vector3(caveCenterX, caveA.transform.position.y - 1000 , sub.transform.position.z);
		}

		/// <summary>
		/// Stops the scroll and cuts the target speed by 20% with a floor of 20: 100 becomes 80,
		/// while 22 becomes 17.6 and is raised to 20. It then starts the screen shake and hands the
		/// sub to the takeover.
		/// </summary>
		public void subCollide() // function called by the subView when a collision occurs
		{
			internalSpeed = 0;
			scrollSpeed *= 0.8f;
			if(scrollSpeed < 20) scrollSpeed = 20f;
			camjitterStart = Time.realtimeSinceStartup;
			takeOverRecover();
		}

		void TurnSubEngineOn()
		{
		}

		/// <summary>
		/// Starts the dive; Update stays idle until SubArrive sets isMoving.
		/// </summary>
		public void startPayoff()
		{
			StartSubDive();
		}

		void StartSubDive()
		{
			// play dive sound
			this.PlaySound("subdescription");
			// Moves the background and shrinks the sub to 0.3 over diveTime seconds; SubArrive is
			// invoked after the same delay, so the scroll starts when the tweens end.
			GoKitTweenExtensions.positionTo(background0.transform, diveTime, new Vector3(0, 8362, 710),false);
			GoKitTweenExtensions.scaleTo(sub.transform, diveTime, new Vector3(0.3f, 0.3f, 1),false);
			Invoke ("SubArrive",diveTime);
		}

		/// <summary>
		/// Enables sub animation, zeroes distance, sets isMoving, records the camera rest position
		/// for the shake and starts the looping music.
		/// </summary>
		void SubArrive()
		{
			// play arrive sound
			this.PlaySound("subsonar", .5f);
			this.PlaySound("dragsubinstr");	
			
			subView.animate = true;
			distance = 0;
			isMoving = true;
			boardCamInitPos = boardCam.transform.position;
			SoundLoopData dataToPlay = new SoundLoopData("batucada",new System.Action(playedsound), 0.4f,false);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundLoopEvent.PLAY, dataToPlay);
		}
		/// <summary>
		/// Completion callback passed with the loop sound; it does nothing.
		/// </summary>
		void playedsound()
		{
		}

		void ActivateJelly(GameObject obj)
		{
			obj.GetComponent< Collider >().enabled = true;
		}

		/// <summary>
		/// Instantiates a jelly under the jellies holder, enables its collider, and keeps at most
		/// 10 in jellyHoldList by destroying the oldest.
		/// </summary>
		void initJelly(GameObject obj, Vector3 pos)
		{
			GameObject jelly = (GameObject) Instantiate(obj);
			jelly.transform.position = pos;
			jelly.transform.parent = jellies.transform;
			jellyHoldList.Add(jelly);
			ActivateJelly(jelly);
			if(jellyHoldList.Count > 10)
			{
				Destroy((GameObject) jellyHoldList[0]);
				jellyHoldList.RemoveAt(0);
			}
		}
		/// <summary>
		/// Like initJelly but for coins: scaled to 0.4, named coin, with its BubbleView flagged
		/// dontDelete, parented to the jellies holder and capped at 10 live coins.
		/// </summary>
		void initCoin(GameObject obj, Vector3 pos)
		{
			GameObject coin = (GameObject) Instantiate(obj);
			float s = 0.4f;
			coin.transform.localScale = new Vector3(s,s,1);
			coin.transform.position = pos;
			coin.name = "coin";
			BubbleView bubble = coin.GetComponent<BubbleView>();
			bubble.dontDelete = true;
			coin.transform.parent = jellies.transform;
			coinHoldList.Add(coin);
			if(coinHoldList.Count > 10)
			{
				Destroy((GameObject) coinHoldList[0]);
				coinHoldList.RemoveAt(0);
			}
		}

		void AnimateIn(GameObject jelly, Vector3 pos)
		{
			jelly.transform.position = pos;
		}
		/// <summary>
		/// Sends a sound request on the main context's dispatcher; volume defaults to full.
		/// </summary>
		private void PlaySound(string soundID, float volume = 1f)
		{
			SoundEventData ped = new SoundEventData(soundID , AudioCallback);
			ped.Volume = volume;
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, ped);
		}
		private void AudioCallback(){
		}

		/// <summary>
		/// Plays the coin sound, removes the coin, then shows the score with at least two digits: 7
		/// shows as 07 and 12 as 12.
		/// </summary>
		public void hitCoin(GameObject go)
		{
			Debug.Log ("coin");
			this.PlaySound("boatcoin", 0.3f);
			killCoin(go);
			score++;
			string tScore = (score < 10) ? "0" + score : "" + score;
			scoreText.text = tScore;
		}
		/// <summary>
		/// Finds the coin by instance ID, destroys the first match and removes it from the list; a
		/// coin not in the list is left alone.
		/// </summary>
		void killCoin(GameObject go)
		{
			for (int i = 0; i < coinHoldList.Count; i++)
			{
				GameObject obj = (GameObject)coinHoldList[i];
				if(obj.GetInstanceID() == go.GetInstanceID())
				{
					Destroy(obj);
					coinHoldList.RemoveAt(i);
					return;
				}
			}
		}

		/// <summary>
		/// Switches the cave from straight to waving and enables spawning; pointInteracted marks
		/// the distance after which jellies may appear 50 units later.
		/// </summary>
		public void interacted()
		{
			spawn = true;
			straight = false;
			pointInteracted = distance;

		}
		/// <summary>
		/// Same lookup-and-destroy by instance ID as killCoin, for jellies.
		/// </summary>
		void killJelly(GameObject go)
		{
			for (int i = 0; i < jellyHoldList.Count; i++)
			{
				GameObject obj = (GameObject)jellyHoldList[i];
				if(obj.GetInstanceID() == go.GetInstanceID())
				{
					Destroy(obj);
					jellyHoldList.RemoveAt(i);
					return;
				}
			}
		}


		private void FixedUpdate()
		{
		}
		/// <summary>
		/// Spawns the finish line under the jellies holder with zero velocity; Update scrolls it
		/// along with the cave.
		/// </summary>
		void CreateFinishLine(Vector3 pos)
		{
			GameObject prefabVelocityChanger = Resources.Load( "payoffs/prefab/submarine/finishline", typeof(GameObject)) as GameObject;	
			finishline = (GameObject) Instantiate(prefabVelocityChanger);
			finishline.name = "finishline";
			finishline.transform.position = pos;
			finishline.GetComponent<FinishlineView>().initWithVelocity(new Vector3(0, 0, 0));
			finishline.transform.parent = jellies.transform;
		}

		/// <summary>
		/// Scrolls, recycles and prunes, then ramps the speed, handles the end deceleration, the
		/// hint, pickup spawning, the takeover target, the camera shake and the time limit. All
		/// movement steps are per call and not scaled by Time.deltaTime.
		/// </summary>
		void Update()
		{	// BIG ALGORITHM PER FRAME
			if(!isMoving) return;

			
			
			if(state != State.END)
			{
				// Evaluates to -4394 with the defaults: a segment left of this has its right edge
				// past the view's left edge at -94.
				float at = caveCenterX-cavewidth/2 - cavewidth;
				caveA.transform.position = new Vector3(caveA.transform.position.x - internalSpeed, caveA.transform.position.y, sub.transform.position.z);
				caveB.transform.position = new Vector3(caveB.transform.position.x - internalSpeed, caveA.transform.position.y, sub.transform.position.z);

				if(caveA.transform.position.x  < at) // amount by which the cave has travelled equals to the width of the cave, so a fresh cave is needed
				{
					initCaveA();
					// Overrides the parking x from initCaveA so A follows directly after B.
					caveA.transform.position = new Vector3(caveB.transform.position.x + cavewidth, caveA.transform.position.y, sub.transform.position.z);
				}
				if(caveB.transform.position.x  < at)
				{
					initCaveB();
					caveB.transform.position = new Vector3(caveA.transform.position.x + cavewidth, caveB.transform.position.y, sub.transform.position.z);
				}

				// animate and delete objects that have scrolled off the screen
				for (int i = 0; i < jellyHoldList.Count; i++)
				{
					// Moves each jelly with the scroll and removes it once it is half a cavewidth
					// left of the camera.
					GameObject obj = (GameObject)jellyHoldList[i];
					obj.transform.position = new Vector3(obj.transform.position.x - internalSpeed, obj.transform.position.y, obj.transform.position.z);
					if(obj.transform.position.x <  boardCam.transform.position.x - cavewidth/2)
					{
						killJelly(obj);
					}
				}
				for (int i = 0; i < coinHoldList.Count; i++)
				{
					GameObject obj = (GameObject)coinHoldList[i];
					obj.transform.position = new Vector3(obj.transform.position.x - internalSpeed, obj.transform.position.y, obj.transform.position.z);
					if(obj.transform.position.x <  boardCam.transform.position.x - cavewidth/2)
					{
						killCoin(obj);
					}
				}
				if(finishline != null)
				{
					finishline.transform.position = new Vector3(finishline.transform.position.x - internalSpeed, finishline.transform.position.y, finishline.transform.position.z);
				}
				if(hintshowing)
				{
					hintTop.transform.position = new Vector3(sub.transform.position.x, hintTop.transform.position.y, hintTop.transform.position.z);
					hintBottom.transform.position = new Vector3(sub.transform.position.x, hintBottom.transform.position.y, hintBottom.transform.position.z);
				}


				//stop scrolloing in endmode
				if(scrollSpeed - internalSpeed > 1)
					internalSpeed += 3f;
				else
				{
					// If internalSpeed is more than 1 below scrollSpeed it climbs by 3 per call;
					// otherwise it locks to scrollSpeed, which creeps up by 0.03 per call. After a
					// collision at scrollSpeed 40, it reaches 39 in 13 calls and then snaps to
					// 40.03.
					scrollSpeed += 0.03f;
					internalSpeed = scrollSpeed;
				}
				// Hard cap of 200 per call on both speeds.
				if(scrollSpeed > 200)
				{
					scrollSpeed = 200;
					internalSpeed = scrollSpeed;
				}

				if(state == State.END_READY)
				{
					// In END_READY, internalSpeed equals scrollSpeed after each call, so the ramp
					// above adds 0.03 and this subtracts 0.14, a net drop of 0.11 per call.
					// Without collisions, that takes about 1818 calls to go from the 200 cap to 0.
					scrollSpeed -= 0.14f;
					internalSpeed = scrollSpeed;
					if(internalSpeed <= 0)
					{

						state = State.END;
						scrollSpeed = 0;
						internalSpeed = scrollSpeed;
						EndGame();
					}
				}
				// After 4500 units of scroll the sub switches to mouse control, and the hint is
				// shown once per enable.
				if(distance > 4500 && !doneHint)
				{
					subView.useMouse = true;
					if(!hintshowing) ShowHint();
				}
				distance += internalSpeed;
				// tip is the scroll since interacted(), and threejelly the scroll since the last
				// jelly.
				float tip = distance - pointInteracted;
				float threejelly = distance - lastjelly;
				if(spawn)
				{
					// The spawn point is 100 units right of the view's right edge (4306 with the
					// defaults). A new interval between 2000 and 9000 is drawn every time this
					// check passes, whether or not a jelly fits.
					if(threejelly > jellyinterval && tip > 50) // only spawn jellies if enough distance has passed
					{

						Vector3 top = FindTopAtPosition(new Vector3(caveCenterX+cavewidth/2+100,sub.transform.position.y, sub.transform.position.z));
						Vector3 bottom = FindBottomAtPosition(new Vector3(caveCenterX+cavewidth/2+100,sub.transform.position.y, sub.transform.position.z));
						float vertdistance = bottom.y - top.y;
						jellyinterval = 2000 + 7000f *  Random.Range(0.0f,1.0f);
						
						float thispos;
						// spawn a jelly floating somewhere in between the top and the bottom at the specific x location
						
						if(vertdistance < -1400)
						{
							// Spawns only when the wall gap exceeds 1400, which at the defaults
							// means ampdiff below about 131; otherwise lastjelly stays and the
							// check repeats next frame. The jelly lands between 20% and 80% of the
							// way from the top edge to the bottom edge.
							thispos = top.y + (bottom.y - top.y)* Random.Range(0.2f,0.8f);
							initJelly(jelly1Prefab, new Vector3(top.x, thispos, top.z) );
							lastjelly = distance;
						}
					}
					threejelly = distance - lastcoin;
					if(threejelly > coininterval ) // only spawn coins if enough distance has passed
					{
						
						Vector3 top = FindTopAtPosition(new Vector3(caveCenterX+cavewidth/2+100,sub.transform.position.y, sub.transform.position.z));
						Vector3 bottom = FindBottomAtPosition(new Vector3(caveCenterX+cavewidth/2+100,sub.transform.position.y, sub.transform.position.z));
						// Coins need no interaction delay or gap check; the next interval is
						// between 300 and 2300.
						coininterval = 300 + 2000f *  Random.Range(0.0f,1.0f);
						
						float thispos = top.y + (bottom.y - top.y)* Random.Range(0.2f,0.8f);
						// spawn a coin floating somewhere in between the top and the bottom at the specific x location
						initCoin(coinPrefab, new Vector3(top.x, thispos, top.z) );
						lastcoin = distance;
					}
				}

				// takeover stuff
				
				Vector3 bottomposition = FindBottomAtPosition(new Vector3(caveCenterX - cavewidth/4, sub.transform.position.y, sub.transform.position.z));
				// The bottom is sampled a quarter cavewidth left of centre (x 981) and the top a
				// quarter right (x 3131). The takeover target sits at the bottom sample's x,
				// halfway between the two edges.
				Vector3 topposition = FindTopAtPosition(new Vector3(caveCenterX + cavewidth/4, sub.transform.position.y, sub.transform.position.z));
				// if the caverock reaches the sub, the sub dies and the rock takes over the sub command
				Vector3 heightcenter = new Vector3(bottomposition.x, topposition.y + (bottomposition.y - topposition.y)/2, bottomposition.z); // the point that the rock will take the sub to
				subView.takeoverPosition = heightcenter;

				// screen shake
				float currentshake = (Time.realtimeSinceStartup - camjitterStart) ;
				// The shake lasts camjitterTime after subCollide and its random offset shrinks
				// linearly; at 0.25 s, each axis moves up to ±50 units.
				if(currentshake < camjitterTime)
				{
					float framejitter = currentshake / (camjitterTime);
					
					boardCam.transform.position = new Vector3(boardCamInitPos.x + Random.Range(-camjitter,camjitter) * (1-framejitter), boardCamInitPos.y + Random.Range(-camjitter,camjitter) * (1-framejitter), boardCamInitPos.z);
				}
				else
				{
					// Outside the shake, the camera is put back to its rest position every frame.
					boardCam.transform.position = boardCamInitPos;
				}

				// Clears the takeover once takeoverTime (1 s) of realtime has passed since the
				// last takeOverRecover.
				if(Time.realtimeSinceStartup - takeoverStart > takeoverTime) // after enough time, allow submarine control again
					subView.takeover = false;


				// A sub pushed left of the view edge also triggers a takeover.
				if(sub.transform.position.x <  boardCam.transform.position.x - cavewidth/2)
				{
					takeOverRecover();
				}
				// check if passed time to end the ride
				if(state == State.RUN && Time.time - startTime > playTime)
				{
					// After playTime seconds, moves to END_READY and places the finish line at the
					// spawn x, at the lower wall's top edge, since top.y + (bottom.y - top.y)
					// equals bottom.y.
					Vector3 top = FindTopAtPosition(new Vector3(caveCenterX+cavewidth/2+100,sub.transform.position.y, sub.transform.position.z));
					Vector3 bottom = FindBottomAtPosition(new Vector3(caveCenterX+cavewidth/2+100,sub.transform.position.y, sub.transform.position.z));
					float thispos = top.y + (bottom.y - top.y);

					state = State.END_READY;
					CreateFinishLine(new Vector3(top.x, thispos, top.z));
				}

			}

		}

		/// <summary>
		/// Stops the scroll and gives control to the takeover, timestamped for the 1 s release
		/// check in Update.
		/// </summary>
		private void takeOverRecover()
		{
			internalSpeed = 0;
			subView.takeover = true;
			takeoverStart = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Frames the main camera's orthographic view with four copies of the wall prefab under a
		/// new wallContainer on board.view, where view height is orthographicSize * 2 and width is
		/// height * aspect. Two upright walls sit at x = width and x = 0, centred at y = -height/2.
		/// Two walls rotated 90 degrees about z sit at y = 0 and y = -height, centred at x =
		/// width/2, each stretched by the matching view size with 50 units added or removed.
		/// </summary>
		void buildWall()
		{
			float cameraHeightInUnits = Camera.main.orthographicSize * 2;
			float cameraWidthInUnits = cameraHeightInUnits * Camera.main.aspect;


			GameObject wallContainer = new GameObject("wallContainer");
			wallContainer.transform.parent = GameObject.Find("board.view").transform;

			GameObject wallPrefab = Resources.Load( "payoffs/prefab/wall", typeof(GameObject)) as GameObject;	

			GameObject leftWall = (GameObject) Instantiate(wallPrefab);
			leftWall.transform.parent = wallContainer.transform;
			leftWall.transform.position = new Vector3(cameraWidthInUnits, -cameraHeightInUnits/2, transform.position.z);
			leftWall.transform.localScale = new Vector3(leftWall.transform.localScale.x, leftWall.transform.localScale.y * cameraHeightInUnits-50, leftWall.transform.localScale.z);
			
			GameObject rightWall = (GameObject) Instantiate(wallPrefab);
			rightWall.transform.position = new Vector3(0, -cameraHeightInUnits/2, transform.position.z);
			rightWall.transform.localScale = new Vector3(rightWall.transform.localScale.x  , rightWall.transform.localScale.y * cameraHeightInUnits + 50, rightWall.transform.localScale.z);
			rightWall.transform.parent = wallContainer.transform;

			GameObject topWall = (GameObject) Instantiate(wallPrefab);
			topWall.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90f));
			topWall.transform.position = new Vector3(cameraWidthInUnits/2, 0, transform.position.z);
			topWall.transform.localScale = new Vector3(topWall.transform.localScale.x - 50, topWall.transform.localScale.y * cameraWidthInUnits, topWall.transform.localScale.z);
			topWall.transform.parent = wallContainer.transform;

			GameObject bottomWall = (GameObject) Instantiate(wallPrefab);
			bottomWall.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90f));

			bottomWall.transform.position = new Vector3(cameraWidthInUnits/2, -cameraHeightInUnits, transform.position.z);
			bottomWall.transform.localScale = new Vector3(bottomWall.transform.localScale.x + 50, bottomWall.transform.localScale.y * cameraWidthInUnits, bottomWall.transform.localScale.z);
			bottomWall.transform.parent = wallContainer.transform;
		}	
	}

}
