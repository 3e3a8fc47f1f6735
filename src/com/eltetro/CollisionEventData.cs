/*
 * Bundles two Collider references, collider and trigger, into one mutable object filled by the
 * constructor.
 */
using UnityEngine;

namespace com.eltetro
{
	
	public class CollisionEventData {

		public CollisionEventData(Collider collider, Collider trigger) {
			this.collider = collider;
			this.trigger = trigger;
		}

		public Collider collider { get; set; }

		public Collider trigger { get; set; }

	}
}
