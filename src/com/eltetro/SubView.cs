/*
 * Steers the player's submarine each frame with physics impulses, but only while animate is set.
 * Takeover mode pulls it toward takeoverPosition with a stronger gain. With useMouse, a held
 * button tracks the pointer's height, keeping the grab offset, and tells the PayoffSubmarineView
 * controller the player interacted. Otherwise it is pulled toward the board camera's height. In
 * every mode the horizontal target is the camera x minus a quarter of the cave width. Collisions
 * play a rate-limited sonar sound and are reported to the controller, as are coin triggers.
 */
using UnityEngine;
using System.Linq;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.mediation.api;
using Play;

namespace com.eltetro
{
public class SubView : EventView
{
	private InputDetectable input;
	public bool useMouse;
	public bool mouseDown;
	Camera boardcam;
	Vector3 prevpos;
	public Vector3 takeoverPosition;
	/// <summary>
	/// While true, Update steers toward takeoverPosition; the next mouse press clears it.
	/// </summary>
	public bool takeover;
	public float speedY = 0.4f;
	public bool animate;
	public PayoffSubmarineView controller;
	float lastSound = 0;
	float soundInterval = 0.2f;
	
	Vector3 mousepos;
	/// <summary>
	/// Vertical offset between where a press started and the sub, so grabbing does not make the sub
	/// jump to the finger.
	/// </summary>
	float clickToRealPosDelta;
	/// <summary>
	/// When true, Update keeps steering to the last worldPos instead of converting the pointer,
	/// until a new press clears it.
	/// </summary>
	bool takeoverPosCarryover;
	Vector3 worldPos;
	
	protected override void Start ()
	{
		base.Start ();
		
		input = transform.GetComponent<InputDetectable>();
		boardcam = GameBoardCamera.main;
		mouseDown = false;
		useMouse = false;
		animate = false;
		takeoverPosCarryover = false;
		lastSound = Time.realtimeSinceStartup;
	}
	
	void Update()
	{
		if (!animate)
			return;
		
		
		// take over... drop the sub from over the cavewall if it's lost
		if (takeover)
		{
			worldPos = takeoverPosition;
			worldPos.z = transform.position.z;
			Vector3 dist = new Vector3((controller.boardCam.transform.position.x - controller.cavewidth/4f) - transform.position.x, 
											worldPos.y - transform.position.y, 0);
		    // Gain 8000 against 5000 in the other modes. Example: camera x 10 and cavewidth 8 give
		    // a target x of 8.
		    GetComponent<Rigidbody>().AddForce(dist*8000, ForceMode.Impulse);
			mousepos = worldPos;
			takeoverPosCarryover = true;
			
		}
		else
		{
		    if (Input.GetMouseButton(0)) 
		    {
				Vector3 pos = Input.mousePosition;
				// Depth is the sub's z minus the camera's z, so the screen point is projected onto
				// the sub's plane.
				Vector3 newPos = boardcam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, transform.position.z - boardcam.transform.position.z));
				if (!mouseDown)
				{
					// Taken only on the first frame of a press. Example: touch at y 3 with the sub
					// at y 1 gives a delta of 2, so a later touch at y 5 targets y 3.
					clickToRealPosDelta = newPos.y - transform.position.y;
				}
				takeover = false;
				mouseDown = true;
				takeoverPosCarryover = false;
					
		    	controller.interacted();
       			controller.RemoveHint();
			}
	       	else
	       	{
				mouseDown = false;
			}
				
	       	if (useMouse)
	       	{
				// only update it if you've got your finger down on the screen
				// otherwise leave it at the current mouse pos
				if (mouseDown)
					mousepos = Input.mousePosition;
				
				if (takeoverPosCarryover)
				{
					// do nothing... use existing worldpos
				}
				else
				{
					worldPos = boardcam.ScreenToWorldPoint(new Vector3(mousepos.x, mousepos.y, transform.position.z - boardcam.transform.position.z));
					worldPos.z = transform.position.z;
					worldPos.y -= clickToRealPosDelta;
				}
				
				Vector3 dist = new Vector3((controller.boardCam.transform.position.x - controller.cavewidth/4f) - transform.position.x, 
											worldPos.y - transform.position.y, 0);
	       		 GetComponent<Rigidbody>().AddForce(dist*5000, ForceMode.Impulse);
			}
			else
			{
				// force myself to the middle
				Vector3 dist = new Vector3((controller.boardCam.transform.position.x - controller.cavewidth/4f) - transform.position.x, 
											controller.boardCam.transform.position.y - transform.position.y, 0);
		        GetComponent<Rigidbody>().AddForce(dist*5000, ForceMode.Impulse);
				// Stores the centre point as worldPos so that switching to mouse steering keeps
				// this target until a press occurs.
				takeoverPosCarryover = true;
				
				worldPos = new Vector3(controller.boardCam.transform.position.x - controller.cavewidth/4f, 
										controller.boardCam.transform.position.y, 0);
			}
		}
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		// Limits the sonar sound to once per 0.2 s of real time; subCollide is still called on
		// every collision.
		float diff = Time.realtimeSinceStartup - lastSound;
		if (diff > soundInterval)
		{
		    lastSound = Time.realtimeSinceStartup;
			SoundEventData sound = new SoundEventData("subsonar", AudioCallback, -1, "SoundFX", null, null);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, sound);
		}
		controller.subCollide();
	}
	
	public void OnTriggerEnter(Collider collider)
	{
		// Coins are recognised only by the exact GameObject name.
		if (collider.gameObject.name == "coin")
		{
			controller.hitCoin(collider.gameObject);
		}
	}
	
	void AudioCallback() {}
	
	void OnDown(IEvent evt)
	{
		takeover = false;
		mouseDown = true;
	}
	
	void OnRelease(IEvent evt)
	{
	
	}
	
	/// <summary>
	/// Uses the InputDetectable found in Start.
	/// </summary>
	public void OnDisable()
	{
		input.dispatcher.RemoveListener(InputEvent.DOWN, OnDown);
		input.dispatcher.RemoveListener(InputEvent.RELEASE, OnRelease);
	}
}
}
