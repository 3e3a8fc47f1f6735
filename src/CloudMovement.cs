/*
 * Drifts a tk2d cloud sprite sideways between minX and maxX and wraps it to the far edge when it
 * leaves. Each wrap gives it a fresh height, when fixedY is set, and a fresh scale. Pop is called
 * from outside: it enlarges the cloud, fades it out and turns off its collider. The wrap then
 * restores full alpha and re-enables the collider, so a popped cloud comes back as a new one.
 */
using UnityEngine;
using System.Collections;

public class CloudMovement : MonoBehaviour 
{
    private Transform myTransform;
    private Vector3 startPos;
    private bool pop = false;
    private Vector3 originalScale;

    private tk2dSprite sprite;

    public float minX = -3254f;
    public float maxX = 7000;

    public float offsetZ = 570f;
    public float speedMovementMin = 0.5f;
    public float speedMovementMax = 1.0f;

    float amplitude = 100f;
    float speedMovement = 1f;
    public float amplitudeMax = 100f;
    public float frequency = 0.5f;
    public bool fixedY = true;

    public float maxScale = 2.5f;

    void Awake()
    {
        sprite = GetComponent<tk2dSprite>();
        myTransform = transform;
        // Random spawn x anywhere in the range. With fixedY the height is drawn from 2800 to 3700;
        // otherwise the scene's y is kept. Z is always forced to offsetZ.
        myTransform.position = new Vector3(Random.Range(minX, maxX), (!fixedY)?myTransform.position.y:Random.Range(2800f, 3700f), offsetZ);
        speedMovement = Random.Range(speedMovementMin, speedMovementMax);
        amplitude = Random.Range(20f, amplitudeMax);
        frequency = Random.Range(0.02f, 0.1f);

        // Random.Range(1, maxScale) uses the float overload because maxScale is a float, so with
        // the default 2.5 the uniform scale falls anywhere in [1, 2.5].
        float scale = Random.Range(1, maxScale);
        transform.localScale = new Vector3(scale, scale, scale);

        originalScale = transform.localScale;
    }

	void Update ()
    {
        // Moves by speedMovement units per frame, not per second, so the drift speed depends on
        // frame rate. With the default positive speeds the cloud only moves right.
        myTransform.position += new Vector3(speedMovement, 0f, 0f);

        // Leaving the right edge respawns at minX. This branch rebuilds height, scale and alpha
        // and re-enables the collider, undoing everything Pop changed.
        if (myTransform.position.x > maxX)
        {
            float scale;
            myTransform.position = new Vector3(minX, (!fixedY) ? myTransform.position.y : Random.Range(2800f, 3700f), offsetZ);
            pop = false;
            scale = Random.Range(1, maxScale);
            transform.localScale = new Vector3(scale, scale, scale);
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);

            if(GetComponent<Collider>() != null)
            {
                GetComponent<Collider>().enabled = true;
            }
        }
        else if (myTransform.position.x < minX)
        {
            float scale;
            myTransform.position = new Vector3(maxX, (!fixedY) ? myTransform.position.y : Random.Range(2800f, 3700f), offsetZ);
            pop = false;
            scale = Random.Range(1, maxScale);
            transform.localScale = new Vector3(scale, scale, scale);

            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);

            if (GetComponent<Collider>() != null)
            {
                GetComponent<Collider>().enabled = true;
            }
        }
	}

    /// <summary>
    /// The scale tween and the fade both last 0.25 s, so the cloud grows by 0.5 while it vanishes.
    /// Disabling the collider keeps it from being popped again before it wraps.
    /// </summary>
    public void Pop()
    {
        pop = true;
        // Pop
        Go.to(transform, 0.25f, new GoTweenConfig().scale(transform.localScale.x + 0.5f, false));
        StartCoroutine(FadeSprite(0.25));

        if (GetComponent<Collider>() != null)
        {
            GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// Alpha falls linearly from 1 to 0 over fadeDuration; for example, 0.1 s into a 0.25 s fade,
    /// progress is 0.4 and alpha is 0.6.
    /// </summary>
    private IEnumerator FadeSprite(double fadeDuration)
    {
        double startTime = Time.timeSinceLevelLoad;

        while (Time.timeSinceLevelLoad - startTime < fadeDuration)
        {
            double progress = (Time.timeSinceLevelLoad - startTime) / fadeDuration;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (1 - (float)progress));
            
            yield return new WaitForEndOfFrame();
        }

        // The loop exits before progress reaches 1, so alpha is set to 0 here to finish fully
        // transparent.
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0f);
    }
}
