/*
 * Gives an orca the fish behaviour plus a timed surfacing breath with a blowhole spout, and sounds
 * and spouting while it is clicked. Every 15 seconds of real time, DoSpecialAction sends a
 * wandering, untouched orca toward BreathLevel in a start-breath mode. Update then fires the spout
 * once vertical speed falls below 30, holds a breath mode for SurfaceTime, and returns to
 * wandering. Clicked and Release pause and restart that timer. Spout state is shared between the
 * AsyncSpout coroutine and StopSpout through the spouting flag.
 */
using System.Collections;
using Assets.scripts.game.view.aquarium;
using com.eltetro;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.scripts.game.view.aquarium
{
    public class SmoothOrca : SmoothFish
    {
        public const int SpecialActionTimeDelay = 15;
        public const float SurfaceTime = 1.5f;
        private const string ModeStartBreath = "startBreath";
        private const string ModeDoBreath = "doBreath";
        private const float RandomSoundInterval = 8;

        public float BreathLevel;
        public GameObject Spout;
        public ParticleSystem SpoutSystem;

        private float _surfaceTimeStart;
        private float _specialActionStart;
        private bool spouting;
        private float _nextRandomSound;

        public override void Start()
        {
            base.Start();
            InitSpoutSystem();
            _specialActionStart = Time.realtimeSinceStartup;
            _surfaceTimeStart = Time.realtimeSinceStartup;
            // Cuts any running spout emission whenever the fish turns.
            TurnAction += () => SpoutSystem.enableEmission = false;
        }

        private void InitSpoutSystem()
        {
            // The spout is created at runtime from a resource prefab and parented to the orca, so
            // it moves and flips with the orca.
            var Fountain = Resources.Load("aquarium/Fountain", typeof (GameObject)) as GameObject;
            Spout = (GameObject)Instantiate(Fountain);
            Spout.transform.parent = transform;
            Spout.transform.localPosition = new Vector3(-131, 54, 10);
            SpoutSystem = Spout.GetComponent<ParticleSystem>();
            SpoutSystem.enableEmission = false;
        }

        public override void Update()
        {
            base.Update();

            // Waits until the orca has nearly stopped rising (under 30 in either direction) before
            // spouting, so the breath happens once it has reached BreathLevel.
            if (Mode == ModeStartBreath && Mathf.Abs(Vy) < 30)
            {
                DoSpout();
                Mode = ModeDoBreath;
                BlockChoiceEngine = true;
                _surfaceTimeStart = Time.realtimeSinceStartup;
            }

            // After 1.5 seconds at the surface, choice making is unblocked and a new choice is
            // forced, ending the breath.
            if (Mode == ModeDoBreath && Time.realtimeSinceStartup > _surfaceTimeStart + SurfaceTime)
            {
                Mode = ModeWandering;
                BlockChoiceEngine = false;
                ResetChoice();
            }

            // if clicked, spout while near the surface
            if (IsClicked)
            {
                // At exactly MaxY - 100 neither branch runs, so the current spout state is kept.
                if (transform.position.y > MaxY - 100)
                {
                    DoSpout();
                } else if (transform.position.y < MaxY - 100 )
                {
                    StopSpout();
                }
            }

            // handle animations
            if (_animatedSprite.CurrentClip.name != "Turn")
            {
                var maxVel = Mathf.Max(Mathf.Abs(Vx), Mathf.Abs(Vy));
                if (maxVel > 300)
                {
                    PlayAnimation("SwimSlow");
                }
                else
                {
                    PlayAnimation("SwimSlow");
                }
            }

            // do the special action
            if (Time.realtimeSinceStartup > _specialActionStart + SpecialActionTimeDelay)
            {
                // The timer is reset before the action runs, so a refused action still waits
                // another 15 seconds.
                _specialActionStart = Time.realtimeSinceStartup;
                DoSpecialAction();
            }

            // random sounds
            DoRandomSound();
        }

        private IEnumerator AsyncSpout()
        {
            // Stops a second start from overlapping a running spout; one cycle lasts 0.85 s of
            // emission plus a 0.5 s pause, 1.35 s in all.
            if (spouting) yield break;
            spouting = true;

            // Plays the blowhole sound only when the orca is on camera; the particles are shown
            // either way.
            if (!IsOffCamera())
            {
                var data = new SoundEventData("blowhole", null, -1f, "SoundFX", null, null);
                data.Play();
            }

            SpoutSystem.enableEmission = true;
            yield return new WaitForSeconds(.85f);
            SpoutSystem.enableEmission = false;
            yield return new WaitForSeconds(0.5f);
            spouting = false;
        }

        private void DoSpout()
        {
            // Started by name so StopCoroutine("AsyncSpout") in StopSpout can find and end it.
            StartCoroutine("AsyncSpout");
        }

        private void StopSpout()
        {
            StopCoroutine("AsyncSpout");
            SpoutSystem.enableEmission = false;
            // A stopped coroutine never reaches its last line, so the flag is cleared here or
            // later spouts would be refused.
            spouting = false;
        }

        private void DoRandomSound()
        {
            if (IsClicked && Time.realtimeSinceStartup > _nextRandomSound)
            {
                // Next sound comes 8 s plus a random offset from -4 to 4, so 4 to 12 s later; an
                // offset of -2 gives 6 s.
                _nextRandomSound = Time.realtimeSinceStartup + RandomSoundInterval + Random.Range(-RandomSoundInterval/2, RandomSoundInterval/2);
                if (Random.value > .5f)
                {
                    SoundEventData.Play("bluewhale01", (System.Action) null);
                }
                else
                {
                    SoundEventData.Play("bluewhale02", (System.Action) null);
                }
            }
        }

        protected virtual void DoSpecialAction()
        {
            // A breath starts only from plain wandering, with no click, drag or intro in progress.
            if (Mode != ModeWandering || IsClicked || DragMode || doIntro)
                return;

            Mode = ModeStartBreath;
            TarY = BreathLevel;
            BlockChoiceEngine = true;
        }

        public override void Clicked(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            if (Mode == ModeKillingMyself)
                return;

            StopSpout();
            Mode = ModeWandering;
            // float.MaxValue keeps the breath timer from firing while held; Release sets it back
            // to now.
            _specialActionStart = float.MaxValue;
            // Zero lets the first random sound play on the next Update after the click.
            _nextRandomSound = 0;

            base.Clicked(evt);
        }

        public override void Release(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            if (Mode == ModeKillingMyself)
                return;
            Mode = ModeWandering;
            _specialActionStart = Time.realtimeSinceStartup;
            base.Release(evt);
        }

        public override void SetMode(string newMode)
        {
            // Contract and expand mode requests are ignored for the orca; all other modes go to
            // the base class.
            if (newMode == ModeContract || newMode == ModeContractNoTarget
                || newMode == ModeExpand || newMode == ModeExpandNoTarget)
                return;

            base.SetMode(newMode);
        }
    }
}
