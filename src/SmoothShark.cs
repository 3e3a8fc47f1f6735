/*
 * Steers a shark sprite's rotation toward its movement and plays a turn animation when it reverses
 * horizontal direction. HandleRotation eases the rotation each call. On a direction flip with more
 * than a 20 degree angle change, it starts the turn clip and the WaitForTurn coroutine. The
 * isTurning flag, set by that coroutine, makes HandleRotation skip its work until the clip ends.
 */
using System.Collections;
using Assets.scripts.game.view.aquarium;
using UnityEngine;

public class SmoothShark : SmoothFish
{
    private bool isTurning;
    private bool right;
    private float prevangle;
    private Vector3 newRot = Vector3.zero;

    private IEnumerator WaitForTurn()
    {
        var newTargetRot = Quaternion.identity;
        isTurning = true;
        // Each frame of the turn, newRot is refilled for the left-facing direction, while the
        // sprite eases toward the right-facing rotation.
        while (_animatedSprite.IsPlaying(TurnAnimation))
        {
            GetRotation(ref newRot, Vector3.left);

            var nn = Vector3.zero;
            GetRotation(ref nn, Vector3.right);
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(nn), Padding);

            yield return null;
        }
        // When the clip ends, the rotation snaps to the last left-facing value and the vertical
        // flip is set from the new direction.
        transform.rotation = Quaternion.Euler(newRot);
        _animatedSprite.Sprite.FlipY = (Vx >= 0);
        isTurning = false;
    }

    protected override void HandleRotation()
    {
        if (isTurning || DragMode)
        {
            return;
        }

        _animatedSprite.Sprite.FlipX = false;

        var angle = GetRotation(ref newRot, Vector3.left);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(newRot), Padding);

        // A zero velocity on either frame counts as no flip, so the else branch only updates
        // FlipY.
        if (Vx < 0 && PrevVx > 0 || Vx > 0 && PrevVx < 0)
        {
            // must have at least a 20deg change!
            if (Mathf.Abs(angle - prevangle) > 20)
            {
                PlayAnimation(TurnAnimation);
                StartCoroutine(PlayAnimationNext(IdleAnimation));

                Turn();

                StartCoroutine(WaitForTurn());
            }
        }
        else
        {
            _animatedSprite.Sprite.FlipY = (Vx >= 0);
        }

        // Not reached during a turn or drag, so prevangle holds the angle from before it.
        prevangle = angle;
    }
}
