/*
 * A bubble that sways side to side while it climbs, and pops when it passes a set height or is
 * clicked while still rising. Awake picks random sway and rise values, adds an InputDetectable for
 * clicks and spawns a pooled bone animation as a child. OnEnable and OnDisable attach and detach
 * the click listener. Both Update and InputClick check the Rising state, and Pop leaves that
 * state, so a bubble pops only once; the object is destroyed after its pop animation ends.
 */
using com.eltetro;
using UnityEngine;

namespace Assets.scripts.game.view.fishtray
{
    public class Bubble : MonoBehaviour
    {
        /// <summary>
        /// World y above which a rising bubble pops on its own; Update compares it with
        /// transform.position.y.
        /// </summary>
        private const float PopLevel = 1900f;
        private const float FreqX = 2f;      
        private const float FreqY = 3f;  		

        public BoneAnimation BubbleAnimationPrefab;

        /// <summary>
        /// Phase shift added inside both sines, so bubbles spawned together do not sway in step.
        /// </summary>
        private float _randomOffset;
        private float _speedX;
        private float _speedY;
        /// <summary>
        /// Rise rate in units per second; Update scales it by Time.deltaTime, so 250 at 60 fps
        /// climbs about 4.2 units a frame.
        /// </summary>
        private float _upSpeed;
        private BubbleState _currentState = BubbleState.Rising;
        private InputDetectable _inputDetectable;
        private BoneAnimation _bubbleAnimation;

        public void Awake()
        {
            _randomOffset = UnityEngine.Random.Range(-2f, 2f);
            _speedX = UnityEngine.Random.Range(-3f,3f);
            _speedY = UnityEngine.Random.Range(-3f, 3f);
            _upSpeed = UnityEngine.Random.Range(200, 300); 

            // Awake runs before OnEnable on the same object, so the listener added in OnEnable
            // finds this component.
            _inputDetectable = gameObject.AddComponent<InputDetectable>();
            
            ObjectPool.CreatePool(BubbleAnimationPrefab);
            _bubbleAnimation = ObjectPool.Spawn(BubbleAnimationPrefab);
            _bubbleAnimation.gameObject.layer = LayerMask.NameToLayer("Default");
            // Rewinding and WrapMode.Once make Play in Pop run the animation a single time from
            // the start, so isPlaying turns false at its end, which DelayDetruction waits for.
            _bubbleAnimation.Rewind();
            _bubbleAnimation.wrapMode = WrapMode.Once;
            _bubbleAnimation.transform.parent = transform;
            _bubbleAnimation.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Relies on _bubbleAnimation, so it only works after Awake has run.
        /// </summary>
        public void SetAnimationLayer(string layerName)
        {
            _bubbleAnimation.gameObject.layer = LayerMask.NameToLayer(layerName); 
        }

        public void OnEnable()
        {
            _inputDetectable.dispatcher.AddListener(InputEvent.CLICK, InputClick);
        }

        public void OnDisable()
        {
            _inputDetectable.dispatcher.RemoveListener(InputEvent.CLICK, InputClick);
        }
    
        public void Update()
        {
            if (_currentState == BubbleState.Rising)
            {
                // Sway is applied per frame and is not scaled by deltaTime: with _speedX 2 and a
                // sine of 0.5 the bubble moves 1 unit sideways that frame.
                float randomSpeedx = _speedX * Mathf.Sin(2 * Time.realtimeSinceStartup + _randomOffset);
                float randomSpeedy = _speedY * Mathf.Sin(FreqY * Time.realtimeSinceStartup + _randomOffset) + _upSpeed * Time.deltaTime;
                transform.Translate(new Vector3(randomSpeedx, randomSpeedy, 0f));

                if (transform.position.y > PopLevel)
                {
                    Pop();
                }
            }
        }

        private void InputClick()
        {
            if (_currentState == BubbleState.Rising)
            {
                var soundData = new SoundEventData("bubble_pop", null);
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundData);
                Pop();
            }
        }

        private void Pop()
        {
            // Leaving Rising stops Update from moving the bubble and makes later clicks and height
            // checks skip Pop.
            _currentState = BubbleState.Popping;
            _bubbleAnimation.Play();
			StartCoroutine(DelayDetruction());
        }

        private System.Collections.IEnumerator DelayDetruction()
        {
            // Polls every 0.05 seconds until the pop animation stops, then removes the bubble.
            while (_bubbleAnimation.isPlaying)
            {
                yield return new WaitForSeconds(0.05f);
			}
 
            Destroy(gameObject);
        }

        private enum BubbleState
        {
            Rising,
            Popping
        }
    }
}
