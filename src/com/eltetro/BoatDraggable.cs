/*
 * Turns each frame's upward drag movement into an upward Rigidbody impulse.
 */
using UnityEngine;

namespace com.eltetro
{
	public class BoatDraggable : Draggable
	{
		private Vector3 prevPos;
		
		
		private void Update()
		{
			Vector3 newPos = CalculateNewPosition();

			if(newPos.y - prevPos.y > 0){
				float forceToUse = (newPos.y - prevPos.y) * 2f;

				// A rise of 4000 gives 8000, which is cut to 6000.
				forceToUse = forceToUse > 6000f ? 6000f : forceToUse;
				transform.GetComponent<Rigidbody>().AddForce(Vector2.up * forceToUse, ForceMode.Impulse);
			}
			prevPos = newPos;
		}
		
	}
}
