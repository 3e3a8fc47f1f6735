/*
 * Makes a shark-like fish bite now and then, and each bite pushes nearby non-shark fish away and
 * scares divers in range. Every enabled instance adds itself to the static ScareSources list.
 * Enable starts the cycle, and Update then asks for a "Bite" animation at most once every two
 * real-time seconds. The SmoothFish animation callback wired in Awake plays a sound and calls
 * ScatterNearbyFish, which resets ScatterDistance to its default after each use.
 */
using System.Collections.Generic;
using Assets.scripts.game.model;
using com.eltetro;
using UnityEngine;

namespace Assets.scripts.game.view.aquarium
{
    public class FishScatter : MonoBehaviour
    {
        private const float DefaultScatterDistance = 1500f;
        private const float ScatterTimeDelay = 2f;

        public float ScatterDistance = DefaultScatterDistance;
        /// <summary>
        /// Shared by all instances; OnEnable and OnDisable keep it matching the set of currently
        /// enabled scatterers.
        /// </summary>
        public static List<FishScatter> ScareSources = new List<FishScatter>();

        private aquariumController _aquariumController;
        private SmoothFish _smoothFish;
        private bool _active;

        private float _lastScatter;

        public void OnEnable()
        {
            ScareSources.Add(this);
        }

        public void OnDisable()
        {
            ScareSources.Remove(this);
        }

        public void Awake()
        {
            _aquariumController = (aquariumController) FindObjectOfType(typeof (aquariumController));
            _smoothFish = GetComponent<SmoothFish>();
            // The handler ignores clipName, so any sprite animation event raised by SmoothFish
            // triggers the sound and the scatter, not just the bite clip.
            _smoothFish.SpriteAnimationAction += clipName =>
            {
                SoundEventData.Play("sharkbite");
                ScatterNearbyFish();
            };
        }

        public void Update()
        {
            if (!_active) return;

            // Real time keeps the two-second gap even when Time.timeScale changes; because Enable
            // sets _lastScatter to 0, the first bite plays on the first Update once more than two
            // seconds have passed since startup.
            if (Time.realtimeSinceStartup > _lastScatter + ScatterTimeDelay)
            {
                _lastScatter = Time.realtimeSinceStartup;
                _smoothFish.PlayAnimation("Bite");
            }
        }

        public void Enable()
        {
            _lastScatter = 0f;
            _active = true;
        }

        public void Disable()
        {
            _active = false;
        }

        public void ScatterNearbyFish()
        {
            Debug.LogWarning("# ScatterNearbyFish()");

            var group = GetNearbyFish(ScatterDistance);

            // scare the schools near the shark
            foreach (var fish in group)
            {
                // Direction away from the shark: the y offset is halved, both axes get up to ±200
                // of jitter, and z is zeroed so fish keep their depth. Example with no jitter:
                // offset (300, 400) becomes (300, 200), normalized about (0.83, 0.55); times a
                // magnitude of 1200 that is about (998, 666) added to the fish position.
                var relative_pos = fish.transform.position - transform.position;
                relative_pos.x += Random.Range(-200, 200);
                relative_pos.y = relative_pos.y/2f + Random.Range(-200, 200);
                relative_pos.z = 0;
                var pManitude = Random.Range(1000f, ScatterDistance);
                var relative_Target = relative_pos.normalized*pManitude;
                var fischBehaviours = fish.GetComponent<Fish>();
                fischBehaviours.SetTarget(fish.transform.position + relative_Target);
                fischBehaviours.SetMode("contractNoTarget");
                fischBehaviours.ResetChoice();
            }

            // scare the diver looking at us
            var divers = FindObjectsOfType(typeof (Diver_Side)) as Diver_Side[];
            foreach (var diver in divers)
            {
                if (diver.InRange(transform.position, ScatterDistance))
                {
                    diver.Scare(transform.position);
                }
            }

            // A caller that raised ScatterDistance before this call gets it reset here, so a
            // larger radius lasts for one scatter only.
            ScatterDistance = DefaultScatterDistance;
        }

        IEnumerable<GameObject> GetNearbyFish(float maxDistance)
        {
            // Comparing squared lengths avoids a square root per fish; the default 1500 gives
            // 2,250,000.
            var distanceSquared = maxDistance*maxDistance;

            var result = new List<GameObject>();
            foreach (var school in _aquariumController.SchoolManager.Schools)
            {
                // Schools whose tag contains the shark name are skipped, so sharks are never
                // scattered by this code.
                if (school.TagName.Contains(Fishes.Shark))
                    continue;
                foreach (var fish in school.Group)
                {
                    var dist = (fish.transform.position - transform.position).sqrMagnitude;
                    if (dist < distanceSquared)
                    {
                        result.Add(fish);
                    }
                }
            }

            Debug.LogWarning("# found " + result.Count + " nearby fishes!");
            return result;
        }
    }
}
