/*
 * Loads an underwater impact particle system once in Start and replays it wherever Impact reports
 * a hit.
 */
using UnityEngine;

namespace com.eltetro
{
    [System.Serializable]
    public class ImpactIntoWater : MonoBehaviour
    {
        private ParticleSystem impactSystem = null;
        private Transform t = null;
        private string loadPrefab = "aquarium/submarine/UnderwaterBubblesImpact";

        void Start()
        {
            t = transform;
            GameObject go = Resources.Load(this.loadPrefab, typeof(GameObject)) as GameObject;
            this.impactSystem = (Instantiate(go) as GameObject).GetComponent<ParticleSystem>();
            // Parented to this object's parent rather than to this object, so the effect stays
            // where it was played instead of following this object.
            this.impactSystem.transform.parent = this.t.parent;
        }

        public void Impact(Vector3 pos)
        {
            this.impactSystem.transform.position = pos;
            this.impactSystem.Play();
        }
    }
}
