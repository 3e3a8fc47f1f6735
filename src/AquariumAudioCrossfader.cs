/*
 * Crossfades two audio sources as the aquarium camera crosses a height of -1850: above it the
 * first source plays, below it the second. Start finds the camera, fixes each source's target
 * volume and records which side the camera starts on. Update then watches the camera every frame.
 * Only when the camera changes side does it cancel running tweens and chain a fade-out of the
 * outgoing source with a delayed fade-in of the incoming one, through the two volume properties.
 */
using UnityEngine;

public class AquariumAudioCrossfader : MonoBehaviour {
	
	public AudioSource firstAudioSource;
	public AudioSource secondAudioSource;
	
	private Camera aquariumCamera;
	
	private float firstAudioSourceOriginalVolume;
	private float secondAudioSourceOriginalVolume;
	
	/// <summary>
	/// True while the camera is at or above -1850. Update compares it with the live height so that
	/// a fade starts once per crossing rather than every frame.
	/// </summary>
	private bool residesInUpperPlane;
	
	private void Start ()
	{
		var aquarium = GameObject.Find("aquarium.camera");
		aquariumCamera = aquarium.GetComponent<Camera>();
		
		firstAudioSourceOriginalVolume = 0.3f;
	
		
		secondAudioSourceOriginalVolume = 1.0f;
		
		residesInUpperPlane = aquariumCamera.transform.position.y > -1850f;
	}
	
	private void Update()
	{
		// If any reference has been destroyed, pending tweens are killed so that they stop writing
		// through the volume properties.
		if(!firstAudioSource || !secondAudioSource || !aquariumCamera || !secondAudioSource)
		{
			Go.killAllTweensWithTarget(this);
			return;
		}
		
		float yPos = aquariumCamera.transform.position.y;
		
		if(yPos < -1850f && residesInUpperPlane)
		{
			residesInUpperPlane = false;
			Go.killAllTweensWithTarget(this);
			
			// Going down: the first source fades to 0 over 0.666 s. On completion, the second
			// waits 0.666 s and then rises to 1.0 over 0.666 s, so the switch takes about 2 s.
			Go.to(this, 0.666f, new GoTweenConfig().floatProp("FirstSourceVolume", 0)
				.onComplete(tween => {
					
					Go.to(this, 0.666f, new GoTweenConfig().floatProp("SecondSourceVolume", secondAudioSourceOriginalVolume).setDelay(0.666f));
					
					
				}));
		}
		else if(yPos >= -1850f && !residesInUpperPlane)
		{
			residesInUpperPlane = true;
			Go.killAllTweensWithTarget(this);
			
			Go.to(this, 0.666f, new GoTweenConfig().floatProp("SecondSourceVolume", 0)
				.onComplete(tween => {
					Go.to(this, 0.666f, new GoTweenConfig().floatProp("FirstSourceVolume", firstAudioSourceOriginalVolume).setDelay(0.666f));
				}));
		}
		
	}
	
	/// <summary>
	/// The tweens find these properties by their name strings, so renaming them breaks the fades.
	/// </summary>
	public float FirstSourceVolume { get { return firstAudioSource.volume; } set { firstAudioSource.volume = value; } }
	public float SecondSourceVolume { get { return secondAudioSource.volume; } set { secondAudioSource.volume = value; } }
}
