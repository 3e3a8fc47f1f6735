/*
 * Loops an endless random wobble on the transform and can break it with a short, stronger shake.
 * After a 0.3 second delay, OnEnable stores the current position as home and starts chained Go
 * tweens. Each cycle moves by a random relative offset and then by its negative while changing
 * scale, and its completion starts the next cycle. Rustle cancels the wobble, snaps back home,
 * plays two quick shake cycles, then resumes wobbling. It also rustles RustlePartner.
 */
using UnityEngine;
using System.Collections;

public class Wobble : MonoBehaviour {
	
	GoTween _tweenAnimation;
	GoTween _rustleAnimation;
	Vector3 _location; 
	public Wobble RustlePartner;
	bool rustling;
	/// <summary>
	/// Shifts the range to start at zero, then centres the result. For (-8, 8), offset is -8, the
	/// bounds become 0 and 16, and the result is Random.Range(0, 16) - 8, within [-8, 8].
	/// </summary>
	float RandomRealRange(float minimum, float maximum)
    {
	    // for support ranges with negative elevation 
	    float offset = minimum < 0 ? minimum : 0;
	    minimum += -1f * offset;
	    maximum += -1f * offset;
	    
     float range = maximum - minimum;
     return Random.Range(minimum, maximum) - (range / 2f); 
    }
	
	public void OnEnable () {
		StartCoroutine(
	              After(.3f , () =>{
			_location = transform.position;
			WobbleNShit();
			}));
	}
	
	IEnumerator After(float delay , System.Action action){
		yield return new WaitForSeconds(delay);
		action();
	}
	void WobbleNShit () {
		
		// Offsets fall in 1 to 17. The second tween moves by the negative of the first, so each
		// cycle ends where it began.
		float offsetXModifier = RandomRealRange(-8, 8);
		float offsetYModifier = RandomRealRange(-8, 8);
		float durationModifier = RandomRealRange(-0.25f, 0.25f);
		float scaleXModifier = RandomRealRange(-0.05f, 0.05f);
		float scaleYModifier = RandomRealRange(-0.05f, 0.05f);
		float offsetX = 9 + offsetXModifier;
		float offsetY = 9 + offsetYModifier;
		float duration = 1.25f + durationModifier;
		// The first half uses half the scale change and the second half the full change, so scale
		// steps out in two stages.
		Vector3 scaleA= new Vector3(1 + (scaleXModifier/2), 1 + (scaleYModifier/2), 1);
		Vector3 scaleB = new Vector3(1 + scaleXModifier, 1 + scaleYModifier, 1);
		
		_tweenAnimation = Go.to(transform, duration, new GoTweenConfig().scale(scaleA).position(new Vector3(offsetX, offsetY, 0), true).setEaseType(GoEaseType.SineInOut).onComplete((tween) => {		
	     	_tweenAnimation = Go.to(transform, duration, new GoTweenConfig().scale(scaleB).position(new Vector3(-offsetX, -offsetY, 0), true).setEaseType(GoEaseType.QuadInOut).onComplete((ftween) => {
				WobbleNShit();
			}));
		}));
	}
	
	public void Rustle(){
		 // The first wobble starts only after the 0.3 second delay, so a Rustle before then does
		 // nothing.
		 if(_tweenAnimation == null) return;
 		// The flag also stops mutual partners from looping: A rustles B, B calls A back, and A
 		// returns here.
 		if(rustling)return;
		rustling = true;
		_tweenAnimation.destroy();
		
		// The near-instant tween returns to home, removing any offset left by the destroyed wobble
		// tween.
		SwingToLocation(0.001f).setOnCompleteHandler((tween) => {
			Rustle(2,() => { 
				rustling = false;
			WobbleNShit();});
		});
		if(RustlePartner != null){
			RustlePartner.Rustle();
		}
	}
	
	GoTween SwingToLocation(float duration){
		   GoTween tween = Go.to(transform, duration, new GoTweenConfig().position(_location).setEaseType(GoEaseType.SineInOut).onComplete((btween) => {
 	       _rustleAnimation = null;
		}));
		return tween;
	}
	
	
	/// <summary>
	/// Counts down through recursion. Each level runs two tweens of about 0.15 seconds, so two
	/// times take about 0.6 seconds before completition runs.
	/// </summary>
	void Rustle(int times, System.Action completition){
		if(times <= 0){
 	       _rustleAnimation = null;
			completition();
			return;
 		}
		float offsetXModifier = RandomRealRange(-10, 10);
		float offsetYModifier = RandomRealRange(-10, 10);
		float durationModifier = RandomRealRange(-0.01f, 0.01f);
		float scaleXModifier = RandomRealRange(-0.08f, 0.08f);
		float scaleYModifier = RandomRealRange(-0.08f, 0.08f);
		float offsetX = 9 + offsetXModifier;
		float offsetY = 9 + offsetYModifier;
		float duration = 0.15f + durationModifier;
		Vector3 scaleA = new Vector3(1 + (scaleXModifier/2), 1 + (scaleYModifier/2), 1);
		Vector3 scaleB = new Vector3(1 + scaleXModifier, 1 + scaleYModifier, 1);
		
		_rustleAnimation = Go.to(transform, duration, new GoTweenConfig().scale(scaleA) .position(new Vector3(offsetX, offsetY, 0), true).setEaseType(GoEaseType.SineInOut).onComplete( tween => {
			       	_rustleAnimation = Go.to(transform, duration, new GoTweenConfig().scale(scaleB) .position(new Vector3(-offsetX, -offsetY, 0), true).setEaseType(GoEaseType.QuadInOut).onComplete(ftween => {
				Rustle(times-1 , completition);
			}));
		}));
		
	}
}
