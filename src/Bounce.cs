/*
 * On enable, loops a scale pulse with Go tweens: after 0.5 s the object grows to 1.125 over 1.5 s,
 * shrinks back to 1 over 1.5 s, and repeats.
 */
using UnityEngine;

public class Bounce:MonoBehaviour {

    Transform _transform;
    private void OnEnable()
    {
        _transform = transform;
        BounceSelf();
    }

    private void BounceSelf()
    {
        if (_transform == null)
        {
            return;
        }
        Go.to(_transform, 1.5f, new GoTweenConfig().scale(1.125f).setDelay(.5f).setEaseType(GoEaseType.SineInOut).onComplete((tween) =>
        {
            // Stops the loop if the transform was destroyed during the grow tween.
            if (_transform == null)
            {
                return;
            }
            Go.to(_transform, 1.5f, new GoTweenConfig().scale(1f).setEaseType(GoEaseType.SineInOut).onComplete((ftween) =>
            {
                BounceSelf();
            }));
        }));
    }

    private void SceneWillEnd()
    {
        Go.killAllTweensWithTarget(transform);
    }
}
