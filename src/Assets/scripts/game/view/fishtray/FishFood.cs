/*
 * A fish food shaker that follows the pointer while active and, every 0.1 to 0.2 seconds, picks a
 * random school from the zone the camera is in and steers the school's leader to a point below the
 * food. Awake detaches the food child into world space, builds lists of school name prefixes per
 * zone, and subscribes to FingerCam zone changes, which swap the active list. Enable and Disable
 * toggle _active, start or stop the food particles and the looping shake sound, and tween the
 * shaker. ShakeMe turns it to 160 degrees and then starts an endless wobble that runs until the
 * shaker's tweens are killed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.scripts.game.service;
using com.eltetro;
using UnityEngine;

namespace Assets.scripts.game.view.fishtray
{
	public class FishFood : MonoBehaviour
	{
		public Camera AquariumCamera;
		public aquariumController AquariumController;

		private FingerCam _fingerCam;

		private bool _active;

	    /// <summary>
	    /// School name prefixes per zone; Beach and Reef share one list instance.
	    /// </summary>
	    private int _schoolRepeatCounter = 3;

		private Transform _food;

	    private School _randomFishSchoolWithLeader;

	    private readonly Dictionary<FactsZone, List<string>> _zoneToSchools = new Dictionary<FactsZone, List<string>>();
	    private float _nextFeed;

		private List<String> _targetSchools;

		public void Awake()
		{
			// The first child is the food; unparenting keeps it out of the shaker's rotation and
			// scale tweens, and Update places it in world space.
			_food = transform.GetChild(0);
			_food.transform.parent = null;
		    BuildTargetLists();

			_fingerCam = AquariumCamera.GetComponent<FingerCam>();
			_fingerCam.OnZoneChanged += FingerCamOnOnZoneChanged;
		}

	    private void BuildTargetLists()
	    {
	        List<String> reefFish = new List<string>();
	        reefFish.AddRange(Fishes.FishNames);
            // Reef fish are all fish names except Herring and Barracuda, which go to the ocean
            // list together with the mammals.
            reefFish.Remove(Fishes.Herring);
            reefFish.Remove(Fishes.Barracuda);
            _zoneToSchools[FactsZone.Beach] = reefFish;
            _zoneToSchools[FactsZone.Reef] = reefFish;

            var oceanFish = new List<string>();
            oceanFish.AddRange(Fishes.MammalNames);
            oceanFish.Add(Fishes.Herring);
            oceanFish.Add(Fishes.Barracuda);
            _zoneToSchools[FactsZone.Ocean] = oceanFish;

            var deepFish = new List<string>();
            deepFish.AddRange(Fishes.DeepNames);
            deepFish.AddRange(Fishes.JellyNames);
            _zoneToSchools[FactsZone.Deep] = deepFish;

		    // Used until FingerCam reports a zone.
		    _targetSchools = _zoneToSchools[FactsZone.Reef]; // default
	    }

		private void FingerCamOnOnZoneChanged()
		{
			// A change to None keeps the previous list, so feeding goes on with the last zone's
			// schools.
			if (_fingerCam.CurrentZone == FactsZone.None)
			{
				return;
			}

			_targetSchools = _zoneToSchools[_fingerCam.CurrentZone];
		}

	    private void SelectNextTargetSchool()
		{
	        var lastFishSchool = _randomFishSchoolWithLeader;
		    // Keeps schools that have a leader and whose tag starts with any target name; ordering
		    // by Random.value shuffles them, so FirstOrDefault takes a random match or null when
		    // nothing matches.
		    var candidateSchools = AquariumController.SchoolManager.Schools
			    .Where(school => school.Leader != null)
			    .Where(school => _targetSchools.Any(targetSchool => school.TagName.StartsWith(targetSchool)))
			    .OrderBy(school => UnityEngine.Random.value);
            _randomFishSchoolWithLeader = candidateSchools.FirstOrDefault();

            // Do ensure that all fish are in the foreground
            if (_randomFishSchoolWithLeader != null)
            {
                // If any fish in the picked school cannot begin swimming in the foreground, the
                // pick reverts to the previous school, which may be null.
                foreach (var fish in _randomFishSchoolWithLeader.Group)
                {
                    var fishComp = fish.GetComponent<Fish>();
                    if (!fishComp.CanBeginSwimmingInForeground)
                    {
                        _randomFishSchoolWithLeader = lastFishSchool;
                        break;
                    }
                }
            }
                
            Debug.LogWarning("# _randomFishSchoolWithLeader = " + (_randomFishSchoolWithLeader != null
				? _randomFishSchoolWithLeader.TagName : "[null]"));
            _schoolRepeatCounter = 0;
            _schoolRepeatCounter++;
        }

        public void Update()
		{
			if (_active)
			{
			    Vector3 tmpMousePosition = Input.mousePosition;
                Vector3 mousePos = new Vector3(tmpMousePosition.x, Input.mousePosition.y, 0f);
                Vector3 newFishFoodPosition = AquariumCamera.ScreenToWorldPoint(mousePos);
			    // The food sits 150 units below the pointer's world point, at z -550.
			    _food.position = new Vector3(newFishFoodPosition.x, newFishFoodPosition.y - 150, -550);

			    if (Time.realtimeSinceStartup > _nextFeed)
			    {
                    // The leader's target is 350 units below the pointer, 200 below the food, at
                    // the same z.
                    Vector3 fishFoodMovingDirection = new Vector3(newFishFoodPosition.x, newFishFoodPosition.y - 350, -550);

                    SelectNextTargetSchool();
                    if(_randomFishSchoolWithLeader != null)
                    {
                        _randomFishSchoolWithLeader.Leader.SetTarget(fishFoodMovingDirection, false);
                        // This only logs: after SetTarget the leader's AddReefOffset is expected
                        // to equal -550 within 0.1.
                        if (Mathf.Abs(_randomFishSchoolWithLeader.Leader.AddReefOffset - (-550)) > 0.1f)
                        {
                            Debug.LogError("Fish was expected to swim into the foreground but didn't. AddReefOffset=" + _randomFishSchoolWithLeader.Leader.AddReefOffset);
                        }

                        foreach (var member in _randomFishSchoolWithLeader.Group)
                        {
                            // Distance is taken in the xy plane from the shaker, not the food;
                            // sqrMagnitude 15000 is about 122 units, so members farther away
                            // switch to contractNoTarget.
                            var magnitude = new Vector3(transform.position.x, transform.position.y, 0.0f) - new Vector3(member.transform.position.x, member.transform.position.y, 0.0f);
                            if (magnitude.sqrMagnitude > 15000)
                            {
                                var fishComponent = member.GetComponent<Fish>();
                                fishComponent.SetMode("contractNoTarget");
                            }
                        }
                    } 
                    else
                    {
                        Debug.Log("# No suitable school for feeding found :/");
                    }

                    // The gap is measured in real time, so Time.timeScale does not change the
                    // feeding rate.
                    _nextFeed = Time.realtimeSinceStartup + UnityEngine.Random.Range(0.1f, 0.2f);
			    }
			}
		}

		private void ShakeMe()
		{
			// Clears any running wobble and resets rotation, so the 160-degree turn always starts
			// from zero.
			Go.killAllTweensWithTarget(transform);

			transform.rotation = Quaternion.Euler(Vector3.zero);

			var shakeBack = new GoTweenConfig();
			shakeBack.easeType = GoEaseType.SineInOut;
			shakeBack.eulerAngles(new Vector3(0f, 0f, 160f), false);
		    // Turns to an absolute 160 degrees on z over 0.4 seconds, then hands over to the
		    // relative wobble.
		    Go.addTween(new GoTween(transform, 0.4f, shakeBack, t =>
		    {
			    Go.addTween(TweenRight());
		    }));
		}

		/// <summary>
		/// TweenLeft and TweenRight each add the other on completion, turning 30 degrees each way
		/// every 0.15 seconds until killAllTweensWithTarget ends the chain.
		/// </summary>
		private GoTween TweenLeft()
		{
			var shakeBack = new GoTweenConfig();
			shakeBack.easeType = GoEaseType.SineOut;
			shakeBack.eulerAngles(new Vector3(0f, 0f, 30f), true);
			return new GoTween(transform, 0.15f, shakeBack, t => { Go.addTween(TweenRight()); });
		}

		private GoTween TweenRight()
		{
			var shakeBack = new GoTweenConfig();
			shakeBack.easeType = GoEaseType.SineOut;
			shakeBack.eulerAngles(new Vector3(0f, 0f, -30f), true);
			return new GoTween(transform, 0.15f, shakeBack, t => { Go.addTween(TweenLeft()); });
		}

		public void Disable()
		{
			_active = false;
			// Passing true also stops the particle systems on the food's children.
			_food.GetComponent<ParticleSystem>().Stop(true);
            
            var shakeSoundData = new SoundEventData("fishfoodshake", null, -1f);
            // _active is already false here, so PlayShake will not replay the sound when it ends.
            shakeSoundData.Stop();

			Go.killAllTweensWithTarget(transform);
			var shakeBack = new GoTweenConfig();
			shakeBack.easeType = GoEaseType.SineInOut;
			shakeBack.scale(Vector3.zero, false);
			// Shrinks to zero over 0.4 seconds, then parks the shaker far off screen, keeping its
			// z.
			var tween = new GoTween(transform, 0.4f, shakeBack,
				callbackTween => { transform.position = new Vector3(-10000.0f, -10000.0f, transform.position.z); });
			Go.addTween(tween);
		}

		public void Enable()
		{
			_active = true;
            
			_food.GetComponent<ParticleSystem>().Play(true);
            
            PlayShake();

			// Restores the full scale that an earlier Disable shrank to zero.
			transform.localScale = Vector3.one;

			ShakeMe();
		}

		public void PlayShake()
		{
			if (!_active)
            {
                return;
            }

			// PlayShake is its own completion callback, so the sound repeats while _active holds;
			// the check at the top breaks the loop after Disable.
			var shakeSoundData = new SoundEventData("fishfoodshake", PlayShake, -1f);
			shakeSoundData.Play();
		}
	}
}
