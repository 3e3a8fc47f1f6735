using UnityEngine;

namespace Assets.scripts.util
{
	/// <summary>
	/// Keeps this object on the one it follows (an angler fish's glow, a deep fish's overlay): each
	/// frame it takes the target's x and y and, when useRotation is set, its rotation. Its own z is
	/// kept, so it stays in front of or behind the target as placed. When the target is destroyed
	/// this object goes with it.
	/// </summary>
	public class Follow : MonoBehaviour
	{
		public bool useRotation = true;

		private Transform _target;
		private bool _following;

		public void FollowThis(Transform target)
		{
			_target = target;
			_following = target != null;
		}

		private void LateUpdate()
		{
			if (!_following)
			{
				return;
			}
			if (_target == null)
			{
				_following = false;
				Destroy(gameObject);
				return;
			}
			Vector3 pos = _target.position;
			pos.z = transform.position.z;
			transform.position = pos;
			if (useRotation)
			{
				transform.rotation = _target.rotation;
			}
		}
	}
}
