/*
 * Spawns a circle sprite from a resource prefab when the component wakes. Every frame it places
 * the circle at this object's position, one unit lower in z, plus Offset. The circle is destroyed
 * on the first Disable call or when this object is destroyed.
 */
using UnityEngine;

namespace Assets.scripts.game.view.aquarium {
	public class CircleHint : MonoBehaviour
	{
		public Vector3 Offset = Vector3.zero;

		private const string SpritePrefab = "aquarium/Circle";
		
		private GameObject _circle;
		private Transform _targetTransform;
		private Transform _circleTransform;
		
		public void Awake ()
		{
			var templateFingerPressed = Resources.Load(SpritePrefab);
			_circle = Instantiate(templateFingerPressed) as GameObject;
			_circle.name = "Circle[" + gameObject.name +"]";
			
			_circleTransform = _circle.transform;
			_targetTransform = this.transform;
		}
		
		public void Update ()
		{
			_circleTransform.position = new Vector3(_targetTransform.position.x, _targetTransform.position.y, _targetTransform.position.z - 1) + Offset;
		}
		
		public void Disable() {
			// Returning early keeps a second call from destroying the circle again.
			if (!enabled) {
				return;
			}
			
			enabled = false;
			Destroy(_circle);
		}
		
		public void OnDestroy ()
		{
			Destroy(_circle);
		}
	}
}
