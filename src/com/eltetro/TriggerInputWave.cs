/*
 * Turns presses on a water object into ripples and notes. OnInputDown maps the touch or mouse
 * point into world space at the water's depth and asks Water2D to simulate a hit there. On success
 * it plays a splash whose pitch depends on the horizontal position.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.dispatcher.api;

namespace com.eltetro
{
	public class TriggerInputWave : InputDetectable {
		private Water2D water;
		
		[SerializeField]
		protected InputManager _inputManager = null;

        private InputDetectable aquariumbg;

		private float startX = -4000;

        private List<string> notes = new List<string> { "note0", "note1", "note2", "note3", "note4", "note5", "note6", "note7", "note8"};

        private float distanceBetweenNotes = 400;

        public InputManager inputManager
		{
			set
			{
				_inputManager = value;
			}
			get
			{
				return _inputManager;
			}
		}

		// Use this for initialization
		void Start () {
			// Both lookups happen here, so the InputManager found in the scene replaces any
			// assigned in the inspector.
			water = gameObject.GetComponent<Water2D>();
			
            _inputManager = (InputManager)FindObjectOfType(typeof(InputManager));
            
		}

		protected override void OnInputDown()
        {
            base.OnInputDown();
			
			Wave();
		}
		
		protected override void OnInputRelease()
        {
            base.OnInputRelease();
			
			print ("Water Release!!");
		}

		public void Wave()
        {
			Vector3 newPosition = CalculateNewPosition();
			
			if (water.SimulateCollision(newPosition))
            {
                PlayNote(newPosition);
			}
		}
		
		
		
		protected virtual Vector3 CalculateNewPosition()
        {
            // Its own press gives the touch; a call from FingerCam (a press on the backdrop) leaves
            // this item unpressed, so the pointer position is used.
            Vector2 delta = IsPressed ? Touch.position : new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector3 touchPos = inputManager.inputCamera.ScreenToWorldPoint(new Vector3(
                delta.x,
			    delta.y,
			    transform.position.z - inputManager.inputCamera.transform.position.z));
			// The point is pinned to the water's z so the collision test works in the water's
			// plane.
			touchPos.z = transform.position.z;
			
            
			
			return touchPos;	
		}

        void PlayNote(Vector3 p)
        {
            // Presses at or left of startX (-4000) play nothing.
            float distance = p.x - startX;
            if (distance > 0)
            {
                float noteIndex = distance / distanceBetweenNotes;
                // Nine notes 400 units apart span 3600 units, and the remainder within a span
                // counts notes down from the right. With distance 100: (3600 - 100) / 400 = 8.75,
                // truncated to 8.
                int note = (int)((notes.Count * distanceBetweenNotes - distance % (notes.Count * distanceBetweenNotes)) / distanceBetweenNotes);
                // Even spans reverse the order, so the scale runs up and back across successive
                // spans. Distance 100 gives note 9 - 8 - 1 = 0, while distance 3700, in the next
                // span, keeps note 8.
                if (Mathf.FloorToInt(distance / (notes.Count * distanceBetweenNotes)) % 2 == 0)
                {
                    note = notes.Count - note - 1;
                }
				// Pitch runs from 1.0 for note 0 to 1.4 for note 8; for example, note 4 gives 1.2.
				noteIndex = 1 + (note/((float)(notes.Count-1)))*0.4f;
				Debug.Log(noteIndex);
				PlaySound("splash", noteIndex);
                
            }
        }
		private void PlaySound(string assetname, float p)
		{
			SoundEventData data = new SoundEventData(assetname);
			data.pitch = p;
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
		}
	}
}
