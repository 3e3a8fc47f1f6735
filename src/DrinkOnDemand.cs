/*
 * On enable, plays a slurp sound through the main scene's dispatcher together with a one-shot
 * animation. It then repeats both at random intervals until SceneWillEnd cancels the pending
 * calls.
 */
using UnityEngine;
using com.eltetro;

public class DrinkOnDemand : MonoBehaviour
{
	private Animation animation;
	
	public DrinkOnDemand()
	{
	}

	void OnEnable()
	{
		animation = GetComponent<Animation>();
		animation.wrapMode = WrapMode.Once;
		TakeANip();
		NeverStopDrinking();
	}
	
	private void NeverStopDrinking()
	{
		// Waits 6 to 15 seconds; rescheduling runs half a second after the nip so the next cycle
		// starts once this one has fired.
		float timeToWait = Random.Range(1f, 10f) + 5f;
		Invoke("TakeANip", timeToWait);
		Invoke("NeverStopDrinking", timeToWait + 0.5f);
	}

	private void TakeANip()
	{
		SoundEventData data = new SoundEventData("drinkslurp", () => {}, 0.5f);
		GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
		
		animation.Play();
	}
	
	private void Drink()
	{
	}
	
	void SceneWillEnd()
	{
		CancelInvoke("NeverStopDrinking");
		CancelInvoke("TakeANip");
		animation.Stop();
	}
}
