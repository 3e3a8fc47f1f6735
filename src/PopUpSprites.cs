/*
 * Animates every tk2dSprite under this object in and out. Awake records each sprite's scale, world
 * position and color. Shrink and Grow start one coroutine per sprite that lerps toward a hidden
 * state (zero scale, 1000 units down, transparent) or back to the recorded values, and the Instant
 * variants jump there directly. Each entry point stops all running coroutines first, so a new call
 * replaces an unfinished one partway through. Children without a sprite are switched off or on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.eltetro;

/// <summary>
/// A snapshot of one sprite's resting look, taken once in Awake and used as the Grow target.
/// </summary>
[System.Serializable]
public class ScaleData
{
    public tk2dSprite sprite;
    public Vector3 oldScale;
    public Vector3 oldPos;
    public Color oldCol;
}

public class PopUpSprites : MonoBehaviour
{
    List<ScaleData> spritesToBlend = new List<ScaleData>();
    public float _speed = 0.05f;
    public float defaultDelay = 1f;

    void Awake()
    {
        tk2dSprite[] spritesAvailable = GetComponentsInChildren<tk2dSprite>();
        foreach (tk2dSprite s in spritesAvailable)
        {
            ScaleData d = new ScaleData();
            d.sprite = s;
            d.oldScale = s.scale;
            d.oldCol = s.color;
            // This is the world position, so if the parent moves after Awake, sprites still return
            // to the old spot.
            d.oldPos = s.transform.position;
            spritesToBlend.Add(d);
        }
    }

    float GetIncrement()
    {
        return _speed * Time.timeScale;
    }

    public void InstantShrink()
    {
        SetNonSpriteChildrenVisible(false);
        StopAllCoroutines();
        foreach (ScaleData d in spritesToBlend)
        {
            d.sprite.scale = Vector3.zero;
            // Same hidden state that Shrink animates toward: 1000 units below the recorded
            // position.
            d.sprite.transform.position = d.oldPos + Vector3.down * 1000f;
            d.sprite.color = new Color(0f, 0f, 0f, 0f);
        }
    }

    public void InstantGrow()
    {
        SetNonSpriteChildrenVisible(true);
        StopAllCoroutines();

        foreach (ScaleData d in spritesToBlend)
        {
            d.sprite.scale = d.oldScale;
            d.sprite.transform.position = d.oldPos;
            d.sprite.color = d.oldCol;
        }
    }

    public void Shrink()
    {
        SetNonSpriteChildrenVisible(false);
        StopAllCoroutines();
        
        for (int i = 0; i < spritesToBlend.Count; i++)
        {
            // Each sprite waits a random delay of up to defaultDelay, so the sprites start moving
            // at staggered times.
            StartCoroutine(ApplySpriteScaleSingular(spritesToBlend[i], Vector3.zero, (spritesToBlend[i].oldPos + Vector3.down * 1000f), new Color(0f, 0f, 0f, -1f), defaultDelay, 0.05f));
        }
    }

    IEnumerator ApplySpriteScaleSingular(ScaleData data, Vector3 targetScale, Vector3 targetPos, Color targetColor, float delay, float speed = 0.05f)
    {
        yield return new WaitForSeconds(Random.RandomRange(0f, delay));
        // Equality exit, or snap to target once a step no longer changes the values; Lerp by a fixed
        // fraction per frame is frame-rate dependent and may take many frames to settle on floats.
        while (data.sprite.scale != targetScale ||
            data.sprite.transform.position != targetPos ||
            data.sprite.color.a != targetColor.a)
        {
            // Each frame covers 5% of the remaining distance: a scale of 1 goes to 0.95, then
            // 0.9025, and after 60 frames about 0.046 is left.
            Vector3 nextScale = Vector3.Lerp(data.sprite.scale, targetScale, speed);
            Vector3 nextPos = Vector3.Lerp(data.sprite.transform.position, targetPos, speed);
            Color nextColor = Color.Lerp(data.sprite.color, targetColor, speed);
            if (nextScale == data.sprite.scale && nextPos == data.sprite.transform.position && nextColor == data.sprite.color)
            {
                data.sprite.scale = targetScale;
                data.sprite.transform.position = targetPos;
                data.sprite.color = targetColor;
                break;
            }
            data.sprite.scale = nextScale;
            data.sprite.transform.position = nextPos;
            data.sprite.color = nextColor;
            yield return new WaitForEndOfFrame();
        }
    }

    public void Grow()
    {
        SetNonSpriteChildrenVisible(true);
        StopAllCoroutines();
        // Only when AquariumSpaw reports a new "reef" spawn are the sprites animated back;
        // otherwise they snap back at once.
        var enabledFromSpawn = AquariumSpaw.instance.GetNewSpawn("reef");

        if (enabledFromSpawn == true)
        {
            for (int i = 0; i < spritesToBlend.Count; i++)
            {
                StartCoroutine(ApplySpriteScaleSingular(spritesToBlend[i], spritesToBlend[i].oldScale, spritesToBlend[i].oldPos, spritesToBlend[i].oldCol, defaultDelay, 0.05f));
            }
        }
        else
        {
            InstantGrow();
        }
    }

    void SimpleOnOff(bool visible)
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(visible);
        }
    }

    void SetNonSpriteChildrenVisible(bool visible)
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            // Children that carry a sprite are left active so their animated scale and color stay
            // visible; only the others are toggled.
            if (!this.transform.GetChild(i).gameObject.GetComponent<tk2dSprite>())
            {
                this.transform.GetChild(i).gameObject.SetActive(visible);
            }
        }
    }
}
