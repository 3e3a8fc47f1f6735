/*
 * Gives an object a simple tap response. On press it plays the configured sound, if any, and
 * records the time. On a release within half a second it adds an upward velocity change of 5000 to
 * its Rigidbody, so one must be attached. An InputDetectable is added on enable if missing, and
 * the listeners are removed on disable only while one is still present.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace com.eltetro {
	public class ClickAndJumpOnWaterLine : MonoBehaviour
	{
		public string SoundToPlay = string.Empty;
		
		
		private Vector3 initPos;
		
		
		private bool isDragging = false;
		
		
		
		
		private Vector3 prevMouse = new Vector3();
		private Vector3 mouseVelocity = new Vector3();
		
		private float tapStartTime;
		
		public void OnEnable() {
			InputDetectable id = GetComponent<InputDetectable>();
			if (id == null)
			{
				id = gameObject.AddComponent<InputDetectable>();
			}
			id.dispatcher.AddListener(InputEvent.DOWN, Clicked);
			id.dispatcher.AddListener(InputEvent.RELEASE, Up);
			
		}
		
		private void Start() {
			initPos = transform.position;
		}
		
		public void OnDisable() {
			InputDetectable id = GetComponent<InputDetectable>();
			if (id != null)
			{
				id.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
				id.dispatcher.RemoveListener(InputEvent.RELEASE, Up);
			}
		}
		
		
		public void Up(IEvent evt) {
			// A longer press is released with no effect.
			if (Time.time - tapStartTime < 0.5f)
			{
				GetComponent<Rigidbody>().AddForce(Vector3.up * 5000f, ForceMode.VelocityChange);
			}
		}
		
		public bool IsDragged()
		{
			return isDragging;
		}
		
		
		private void PlaySound(string assetname)
		{
			SoundEventData data = new SoundEventData(assetname,null,0.3f,"SoundFX");
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
		}
		
		
		
		public void Clicked(IEvent evt) {
			// An empty SoundToPlay means the press plays no sound.
			if (SoundToPlay != string.Empty)
			{
				
				PlaySound(SoundToPlay);
			}
			
			tapStartTime = Time.time;
		}
		
		
		public virtual void Release(IEvent evt) {
			
		}
		
		
	}
}
