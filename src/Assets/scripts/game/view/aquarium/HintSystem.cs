/*
 * When AquariumSpaw reports the "reef" flag at Awake, Start waits 1.5 seconds and then spawns a
 * hint marker over each configured object. The markers stay for 20 seconds, then fade out and are
 * destroyed. Start runs as a coroutine; each marker is placed 20 units lower in z than its object,
 * with a y lift of 0, 100 or 200 depending on which list holds the object, plus one extra marker
 * beside the eel at a fixed height.
 */
using System.Collections;
using System.Collections.Generic;
using com.eltetro;
using UnityEngine;


namespace Assets.scripts.game.view.aquarium
{
    public class HintSystem: MonoBehaviour
    {
        public GameObject HintPrefab;
        public List<GameObject> Objects;
        public List<GameObject> ObjectsWithSmallOffset;
        public List<GameObject> ObjectsWithBigOffset;
        public GameObject ObjectEel;

        private bool _showHints;
        private readonly List<GameObject> _hints = new List<GameObject>();
        
        public void Awake()
        {
            _showHints = AquariumSpaw.instance.GetLookOntoThis("reef");
        }

        public IEnumerator Start()
        {
            // Without the flag no hints are created, and the fade and cleanup below never run.
            if (!_showHints) yield break;

            yield return new WaitForSeconds(1.5f);
            
            foreach (var gameObj in Objects)
            {
                var hintObject = Instantiate(HintPrefab);
                hintObject.transform.position = new Vector3(gameObj.transform.position.x, gameObj.transform.position.y, gameObj.transform.position.z - 20f);
                _hints.Add(hintObject);
            }
            
            foreach (var gameObj in ObjectsWithSmallOffset)
            {
                var hintObject = Instantiate(HintPrefab);
                hintObject.transform.position = new Vector3(gameObj.transform.position.x, gameObj.transform.position.y + 100f, gameObj.transform.position.z - 20f);
                _hints.Add(hintObject);
            }

            foreach (var gameObj in ObjectsWithBigOffset)
            {
                var hintObject = Instantiate(HintPrefab);
                hintObject.transform.position = new Vector3(gameObj.transform.position.x, gameObj.transform.position.y + 200f, gameObj.transform.position.z - 20f);
                _hints.Add(hintObject);
            }

            // The eel marker is always created once hints are shown, so ObjectEel must be assigned
            // whenever the reef flag can be set; it sits 300 to the right of the eel at a fixed y.
            var eelHint = Instantiate(HintPrefab);
            eelHint.transform.position = new Vector3(ObjectEel.transform.position.x + 300, -517.545f, ObjectEel.transform.position.z - 20f);
            _hints.Add(eelHint);

            yield return new WaitForSeconds(20f);
            // Alpha drops by 0.01 about 100 times, and each wait lasts at least one frame, so at
            // 60 fps the fade takes roughly 1.7 seconds; every hint prefab needs a tk2dSprite
            // component or this loop throws.
            for (float f = 1f; f > 0f; f -= 0.01f)
            {
                foreach(var hint in _hints)
                {

                    var sprite = hint.GetComponent<tk2dSprite>();
                    var color = sprite.color;
                    color.a = f;
                    sprite.color = color;
                }
                yield return new WaitForSeconds(0.01f);
            }
            foreach (var hint in _hints)
            {
                Destroy(hint);
            }
        }

    }
}
