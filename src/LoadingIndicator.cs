using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Behaviour for a loading indicator.
/// </summary>
public class LoadingIndicator : MonoBehaviour
{
    private const float fadeDuration = 0.5f;

    /// <summary> Canvas group used primarily for fading and interactions flags. </summary>
    [SerializeField]
    private CanvasGroup canvasGroup;

    /// <summary> Dot. :) </summary>
    [SerializeField]
    private Graphic dot1;

    /// <summary> I know, it's super redundant, but I like to know each dot is exactly where I need it. </summary>
    [SerializeField]
    private Graphic dot2;

    [SerializeField]
    private Graphic dot3;

    /// <summary> Handle to the animation coroutine. </summary>
    private Coroutine animationCoroutine;

    /// <summary> Fades in, makes interactive, and starts the animation coroutine. </summary>
    private void OnEnable()
    {
        // Killing earlier tweens stops a still-running fade-out from fighting this fade-in when
        // toggled quickly.
        Go.killAllTweensWithTarget(this.canvasGroup);
        Go.to(
            this.canvasGroup,
            fadeDuration,
            new GoTweenConfig().floatProp("alpha", 1));
        this.canvasGroup.blocksRaycasts = true;
        this.canvasGroup.interactable = true;
        this.animationCoroutine = this.StartCoroutine(this.Animate());
    }

    /// <summary> Tries to stop the animation coroutine and does all of the inverse of enabling. </summary>
    private void OnDisable()
    {
        // Kills the fade-in first so the indicator always ends at alpha 0.
        Go.killAllTweensWithTarget(this.canvasGroup);
        Go.to(
            this.canvasGroup,
            fadeDuration,
            new GoTweenConfig().floatProp("alpha", 0));
        this.canvasGroup.blocksRaycasts = false;
        this.canvasGroup.interactable = false;

        if (this.animationCoroutine != null)
        {
            this.StopCoroutine(this.animationCoroutine);
            this.animationCoroutine = null;
        }

        // Dots fade with the panel so a half-lit dot is not left over for the next enable.
        this.dot1.CrossFadeAlpha(0f, fadeDuration, true);
        this.dot2.CrossFadeAlpha(0f, fadeDuration, true);
        this.dot3.CrossFadeAlpha(0f, fadeDuration, true);
    }

    /// <summary>
    /// Animates the elipsis by fading them in and out periodically on a loop.
    /// </summary>
    /// <returns>Enumeration.</returns>
    private IEnumerator Animate()
    {
        // Duration 0 snaps all dots hidden before the loop, so each cycle starts from a blank
        // ellipsis.
        this.dot1.CrossFadeAlpha(0f, 0f, true);
        this.dot2.CrossFadeAlpha(0f, 0f, true);
        this.dot3.CrossFadeAlpha(0f, 0f, true);

        while (true)
        {
            // One cycle lasts 1.8 s: dots light 0.1 s apart, hold 0.7 s, go out 0.1 s apart, stay
            // dark 0.7 s.
            this.dot1.CrossFadeAlpha(1f, 0.21f, true);
            yield return new WaitForSeconds(0.1f);
            this.dot2.CrossFadeAlpha(1f, 0.21f, true);
            yield return new WaitForSeconds(0.1f);
            this.dot3.CrossFadeAlpha(1f, 0.21f, true);
            yield return new WaitForSeconds(0.7f);
            this.dot1.CrossFadeAlpha(0f, 0.21f, true);
            yield return new WaitForSeconds(0.1f);
            this.dot2.CrossFadeAlpha(0f, 0.21f, true);
            yield return new WaitForSeconds(0.1f);
            this.dot3.CrossFadeAlpha(0f, 0.21f, true);
            yield return new WaitForSeconds(0.7f);
        }
    }
}
