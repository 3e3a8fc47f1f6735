/*
 * Rocks an object around z as if it were floating, and lets callers replace that with a jetski
 * tilt or spin it about y. Update either slerps toward a fixed ±12° tilt while a jetski window is
 * active, or follows a sine wave of amplitude maxAngle around the rotation captured in Start. Both
 * modes add currentYRot, which Swirl drives from 0 to 360. StartJetski sets the direction and end
 * time and starts a coroutine that calls StopJetski when the time is up, which restores the last
 * bobbing rotation.
 */
using System;
using UnityEngine;
using System.Collections;

public class RotateOnWater : MonoBehaviour {

    public float maxAngle = 0f;
    float currentMaxAngle = 0f;
    public float rotationSpeed = 1f;
    Quaternion originalRot = Quaternion.identity;
    Quaternion lastRot = Quaternion.identity;

    float originalHeight = 0f;
    public float currentYRot = 0f;

    bool hasJetskiAngleForced = false;
    public float SwirlRotSpeed = 5f;

    float _sinusscale = 0;

    float timeToEndJetski = 0;
    public float dir = 1f;

    void Start()
    {
        originalHeight = this.transform.position.y + 50f;

        RefreshCurrentAngle();
        originalRot = this.transform.rotation;
    }

    void RefreshCurrentAngle()
    {
        currentMaxAngle = UnityEngine.Random.Range(maxAngle - (maxAngle / 10f), maxAngle);
    }

    bool IsOnWaterSurface()
    {
        return (this.transform.position.y < 2550f);
    }

    void Update()
    {
        if (hasJetskiAngleForced)
        {
            Quaternion newRot;
            if (dir >= 0f)
            {
                // 348° is -12° written as a positive angle. The blend factor is 0.5 ×
                // rotationSpeed × deltaTime, which is about 0.8% per frame at 60 fps with a speed
                // of 1.
                newRot = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(new Vector3(0f, 0f, 12f)), Time.deltaTime * 0.5f * rotationSpeed);

            }
            else
            {
                newRot = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(new Vector3(0f, 0f, 348f)), Time.deltaTime * 0.5f * rotationSpeed);
            }
            // add current y rot
            newRot = newRot * Quaternion.Euler(new Vector3(0f, currentYRot, 0f));

            this.transform.rotation = newRot;
        }
        else
        {
            // detect when a new random rot has to be refreshed
            if ((Mathf.Sin(_sinusscale + Time.deltaTime) > 0f && Mathf.Sin(_sinusscale) < 0f) || (Mathf.Sin(_sinusscale + Time.deltaTime) < 0f && Mathf.Sin(_sinusscale) > 0f))
            {
                RefreshCurrentAngle();
            }

            _sinusscale += Time.deltaTime;

            // Example: with maxAngle 10 and _sinusscale at π/2, the tilt is +10° on z over the
            // original rotation; a full rock takes 2π, about 6.3 seconds.
            Quaternion newRot = Quaternion.Euler(originalRot.eulerAngles + new Vector3(0f, 0f, maxAngle) * Mathf.Sin(_sinusscale));
            // add current y rot
            newRot = newRot * Quaternion.Euler(new Vector3(0f, currentYRot, 0f));

            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, newRot, rotationSpeed * Time.deltaTime);

            // lastRot is updated only while bobbing, so StopJetski snaps back to the pose from
            // before the tilt.
            lastRot = transform.rotation;
        }

        // turn boot in case of swirl
        this.transform.localScale = new Vector3(1f, Mathf.Sin((currentYRot / 360f) * (Mathf.PI * 1.5f)) + 1f, 1f);
    }

    IEnumerator ResetForcedRot()
    {
        while (Time.time < timeToEndJetski)
        {
            yield return new WaitForEndOfFrame();
        }
        StopJetski();
    }

    public void SwirlMe()
    {
        StartCoroutine(Swirl());
    }

    IEnumerator Swirl()
    {
        float swirlprogress = 0f;

        while (swirlprogress < (360f))
        {
            yield return new WaitForEndOfFrame();
            // With SwirlRotSpeed 5, a full 360 takes 72 seconds.
            swirlprogress += Time.deltaTime * SwirlRotSpeed;
            this.currentYRot = swirlprogress;
        }
        this.currentYRot = 0f;
    }

    public void StopJetski()
    {
        hasJetskiAngleForced = false;

        this.transform.rotation = lastRot;
    }

    public void StartJetski(float _dir, float _duration)
    {
        timeToEndJetski = Time.time + _duration;

        // Only the sign is kept; Mathf.Sign returns 1 for zero, so a zero direction tilts to +12°.
        dir = Mathf.Sign(_dir);

        hasJetskiAngleForced = true;

        // A repeated call starts another coroutine, but all of them read the shared
        // timeToEndJetski, so every one ends at the latest end time.
        StartCoroutine(ResetForcedRot());
    }
}
