/*
 * Spins the object through two full turns around z over half a second with sine easing whenever
 * its InputDetectable reports a press. Presses during a spin are ignored until the tween's
 * completion callback clears running.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

public class ClickAndSpin : MonoBehaviour {
	private bool running = false;
	private float roation;
	
	public void OnEnable() {
		// An InputDetectable on the same object is required when the component is enabled and
		// again when it is disabled.
		com.eltetro.InputDetectable id = this.gameObject.GetComponent<com.eltetro.InputDetectable>();
		id.dispatcher.AddListener(com.eltetro.InputEvent.DOWN, Run);
	}
	
	public void OnDisable() {
		com.eltetro.InputDetectable id = this.gameObject.GetComponent<com.eltetro.InputDetectable>();
		id.dispatcher.RemoveListener(com.eltetro.InputEvent.DOWN, Run);
	}
	
	public void Run()
	{
		if (!running)
		{
			GoMe();
		}
	}
	
	private void StopMe()
	{
		running = false;
	}
	
	private void GoMe()
	{
		
		running = true;
		GoTweenConfig tc = new GoTweenConfig();
		tc.easeType = GoEaseType.SineInOut;
		
		tc.eulerAngles(new Vector3(0f,0f,720), false);
		Go.addTween(new GoTween(transform, 0.5f, tc, delegate(AbstractGoTween t)
		{
			StopMe();
			return;
		}));
	}
}
