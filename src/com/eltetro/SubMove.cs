/*
 * Drives a draggable submarine. Awake adds its motor, light, bubble, sound and water-impact
 * components to the same object and finds the FingerCam. Clicked and Release take input events to
 * start and stop dragging; a release within 0.5 s of the click counts as a tap and toggles the
 * light. Update runs each frame: it records the position on AquariumSpaw, watches rotation for a
 * swirl sound, falls and splashes once when above maxY, and otherwise moves through the motor.
 */
using UnityEngine;

using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;


namespace com.eltetro
{
    public class SubMove : MonoBehaviour
    {
        public float 		minX = -3000f;
        public float 		maxX = 12000f;
        public float 		minY = -3000f;
        public float 		maxY = 3000f;
        /// <summary>
        /// Realtime stamp from Clicked, compared in Release for tap detection.
        /// </summary>
        private float 		tapStart;
        private float 		tapTimeout = 0.5f;
        private Camera 		scrollCam;
        private bool 		drag;

        private MotorSubmarine 	motor;
        private LightSubmarine 	light;
        private BubblesSubMotor bubbles;
        private SoundSubmarine 	soundSub;
        private ImpactIntoWater impactWater;
        private bool 			triggeredBubbles = false;

        private FingerCam 		_fingerCam;

        private bool 			clicked = false;

        private float 			lastAngle = 0f;
        /// <summary>
        /// Swirl counter: it rises while the sub keeps turning and drops quickly when turning
        /// stops.
        /// </summary>
        private float 			angleaccum = 0f;

        private bool			isPlayingSwirlSound = false;


        public void Awake()
        {


            // Each helper is initialised right after it is added, before any Update can use it.
            light 		= gameObject.AddComponent<LightSubmarine>();
            light.Init(true, false);
            motor 		= gameObject.AddComponent<MotorSubmarine>();
            motor.Init(transform);

            bubbles 	= gameObject.AddComponent<BubblesSubMotor>();
            soundSub 	= gameObject.AddComponent<SoundSubmarine>();

            impactWater = gameObject.AddComponent<ImpactIntoWater>();

            // Requires an active object named "aquarium.camera" with a FingerCam at Awake.
            _fingerCam  = GameObject.Find("aquarium.camera").GetComponent<FingerCam>();

        }

        public virtual void Tap()
        {
            light.Toggle();
        }

        public virtual void Clicked(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            clicked = true;
            _fingerCam.DragSubmarine = gameObject;

            drag = true;
            // Runs an extra pass of Update immediately, with drag already true, before the motor's
            // direction is updated.
            Update();

            motor.UpdateDir();
            soundSub.MotorStart();

            tapStart = Time.realtimeSinceStartup;
        }

        private void Update()
        {
            AquariumSpaw.instance.LastSubPosition = transform.position;


            if(clicked)
            {
                // A frame where the z rotation changed by more than 4° adds 1; any other frame
                // subtracts 10, and the result is floored at 0. The wrap from 359° to 1° also
                // counts as turning.
                if(Mathf.Abs(lastAngle - transform.eulerAngles.z) > 4f)
                {
                    angleaccum ++;
                }
                else
                {
                    angleaccum -= 10f;
                }

                angleaccum = Mathf.Clamp(angleaccum, 0f, float.PositiveInfinity);

                
                // The loop starts once the counter passes 20, about 21 straight turning frames.
                // For example, 25 followed by one steady frame drops to 15 and stops it. At
                // exactly 20 neither branch runs.
                if(angleaccum > 20f && !(isPlayingSwirlSound))
                {
                    isPlayingSwirlSound = true;
                    SoundSubmarine.PlaySoundLoop("subswirl", 0.3f);
                }
                else if(angleaccum < 20f)
                {
                    SoundSubmarine.StopSoundLoop("subswirl");
                    isPlayingSwirlSound = false;
                }

                lastAngle = this.transform.eulerAngles.z;
            }
            else
            {

                if(isPlayingSwirlSound)
                {
                    SoundSubmarine.StopSoundLoop("subswirl");
                }
                angleaccum = 0f;
            }


            // The bubble component is told whether the sub is above the surface line maxY.
            bubbles.UpdateMe(transform.position.y > maxY);

            // The water-entry bubble effect runs only in the band from 100 to 800 units above
            // maxY.
            if(transform.position.y > maxY + 100 && transform.position.y < maxY + 800 )
            {
                bubbles.EnterWater();
            }
            else
            {
                bubbles.FinishEnterWater();
            }

            // Above the surface the sub falls. The splash fires once, on its way down, within 400
            // of maxY, and re-arms only after the sub is back below maxY + 1.
            if(transform.position.y > maxY + 1 )
            {
                motor.Fall();
                // if sub is at water surface, spawn bubbles
                if( transform.position.y < maxY + 400 && !triggeredBubbles )
                {
                    triggeredBubbles = true;
                    impactWater.Impact( transform.position + Vector3.forward * 5f );
                }
            }
            else
            {
                // The motor reads input only while dragged, but Move runs every frame below the
                // surface.
                if( drag )
                {
                    motor.UpdateMe();
                }
                motor.Move ();				
                triggeredBubbles = false;
            }

            light.UpdateMe();
        }

        private void FixedUpdate()
        {
        }

        private void OnEnable()
        {
            // The light component was added to this same object, so these lines set this
            // GameObject's own active state; disabling the component deactivates the whole object.
            light.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            light.gameObject.SetActive(false);
        }

        public virtual void Release(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            clicked = false;
            _fingerCam.DragSubmarine = null;
            drag = false;
            // A press shorter than tapTimeout, measured in unscaled real time, counts as a tap.
            if(Time.realtimeSinceStartup - tapStart < tapTimeout)
            {
                Tap();
            }

            motor.Reset();
            soundSub.MotorFinish();
        }
    }
}
