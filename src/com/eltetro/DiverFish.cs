/*
 * A Fish that, while clicked, points toward the pointer's world position and otherwise uses the
 * base rotation with a fast turn speed. Clicked records which side of the pointer the fish is on
 * as dir and flips its forward to match, and HandleRotation keeps that side while held. Update
 * runs the mode action and rotation every frame and makes choices only outside the contract,
 * expand, self-kill and intro modes.
 */
using UnityEngine;
using UnityEngine.UI;
using com.eltetro;
using Spine;
using Spine.Unity;
using strange.extensions.command.impl;
using DG.Tweening;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using UnityEngine.Assertions;

namespace com.eltetro
{
  public class DiverFish : Fish
  {
    private Camera scrollCam;
    private float dir = 1.0f;

    public DiverFish() : base()
    {
    }

    public override void Start()
    {
      base.Start();
      // The camera is looked up by name once at Start; TargetPos depends on it.
      scrollCam = GameObject.Find( "aquarium.camera" ).GetComponent<Camera>();
    }

    public override void Clicked( IEvent evt )
    {
      base.Clicked( evt );
      // dir is 1 when the fish is right of the pointer (or level with it) and -1 otherwise.
      dir = transform.position.x - TargetPos().x;
      dir = Mathf.Sign( dir );
      transform.forward = Vector3.forward * dir;
    }

    private Vector3 TargetPos()
    {
      Vector3 vec = scrollCam.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y, scrollCam.transform.position.z ) );
      // Replacing z with the fish's z keeps the pointer direction in the fish's plane.
      vec.z = transform.position.z;
      return vec;
    }

    public override void Update()
    {
      ActToMode();
      HandleRotation();

      if( Mode != ModeContract && Mode != ModeExpand  && Mode != ModeContractNoTarget && Mode != ModeExpandNoTarget && Mode != ModeKillingMyself && !doIntro )
      {
        FishBrainMakingChoices();
      }
    }

    protected override void HandleRotation()
    {
      if( !IsClicked )
      {
        // When not held, the fish turns at VertexTurnThresh speed.
        NaturalTurnSpeed = VertexTurnThresh;      // << fast turn

        base.HandleRotation();
        return;
      }

      Vector3 dirVector = TargetPos() - transform.position;
      dirVector.z = 0.0f;
      Debug.DrawLine( TargetPos(), transform.position, Color.magenta );
      // Looks along z according to dir with its up axis toward the pointer, then applies the fixed
      // axis change from LookRotation(forward, right).
      transform.rotation = Quaternion.LookRotation( Vector3.forward * dir, dirVector.normalized ) * Quaternion.LookRotation( Vector3.forward, Vector3.right );
    }
  }
}
