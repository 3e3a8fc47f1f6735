/*
 * On enable, tweens "_alpha" on every material of the renderer to 0 over 0.8 seconds with sine
 * easing. It then kills tweens on the object and destroys it.
 */
using UnityEngine;

public class FadeOutPlane : MonoBehaviour
{
	public float alpha
	{	
		set
		{
			foreach(Material material in GetComponent<Renderer>().materials)
			{
				material.SetFloat("_alpha", value);
			}
		}
		get
		{
			// The getter reads only the first material, while the setter writes them all.
			return gameObject.GetComponent<Renderer>().material.GetFloat("_alpha");
		}
	}

	private void OnEnable()
	{
		Fade();
	}
	
	private void Fade()
	{
		Go.to(this, 0.8f, new GoTweenConfig()
		      .floatProp("alpha", 0f)
		      .setEaseType(GoEaseType.SineInOut)
		      .onComplete((AbstractGoTween tween) => {
					Go.killAllTweensWithTarget( gameObject );
					Destroy( gameObject );
		}));
	}

}
