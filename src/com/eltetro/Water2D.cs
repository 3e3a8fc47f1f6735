using UnityEngine;

namespace com.eltetro
{
	/// <summary>
	/// A water surface seen from the side: a row of vertices across the object (the top edge of its
	/// collider, or width units centred on it when it has none). Idle waves run along the row all
	/// the time (idleWavesSpeed in radians per second, idleFactor as their height), and a hit on the
	/// surface (SimulateCollision) pushes the nearest vertex down into a ripple that spreads to the
	/// neighbours and dies away. A FloatingAnchor that enters or leaves the collider (a trigger) is
	/// told so, and bobs on the vertex heights.
	/// </summary>
	public class Water2D : MonoBehaviour
	{
		public int vertexCount = 64;
		public float width = 1000f;
		public float idleWavesSpeed = 1f;
		public float idleFactor = 5f;
		/// <summary>
		/// How far above or below the surface a point still hits it.
		/// </summary>
		public float collisionRange = 100f;
		/// <summary>
		/// The downward speed a hit gives the surface, in units per second.
		/// </summary>
		public float splashSpeed = 300f;

		// Pull of a vertex back to rest, pull towards its neighbours (both per second squared) and
		// the damping per second: a ripple fades within a few seconds.
		private const float Stiffness = 40f;
		private const float Spread = 150f;
		private const float Damping = 2f;
		private const float IdleWaveCount = 3f;

		private Vector3 _left;
		private Vector3 _right;
		private float[] _offsets;
		private float[] _speeds;
		private float _idlePhase;

		/// <summary>
		/// The index of the vertex nearest to the world x, clamped to the row.
		/// </summary>
		public int GetIndexOfVertexNearX(float x)
		{
			Build();
			return Mathf.Clamp(Mathf.RoundToInt(RowFraction(x) * (_offsets.Length - 1)), 0, _offsets.Length - 1);
		}

		/// <summary>
		/// The world position of a surface vertex as the waves have it now.
		/// </summary>
		public Vector3 GetVertexPosForIndex(int index)
		{
			Build();
			index = Mathf.Clamp(index, 0, _offsets.Length - 1);
			float t = (float)index / (_offsets.Length - 1);
			float height = idleFactor * Mathf.Sin(_idlePhase + t * 2f * Mathf.PI * IdleWaveCount) + _offsets[index];
			return transform.TransformPoint(Vector3.Lerp(_left, _right, t) + Vector3.up * height);
		}

		/// <summary>
		/// Whether the point lies over the row and within collisionRange of the surface; if so the
		/// surface is hit there and starts a ripple.
		/// </summary>
		public bool SimulateCollision(Vector3 point)
		{
			float t = RowFraction(point.x);
			if (t < 0f || t > 1f)
			{
				return false;
			}
			int index = GetIndexOfVertexNearX(point.x);
			if (Mathf.Abs(point.y - GetVertexPosForIndex(index).y) > collisionRange)
			{
				return false;
			}
			_speeds[index] -= splashSpeed;
			return true;
		}

		private void Update()
		{
			Build();
			float dt = Time.deltaTime;
			_idlePhase += idleWavesSpeed * dt;
			int last = _offsets.Length - 1;
			for (int i = 0; i <= last; i++)
			{
				float pull = -Stiffness * _offsets[i] - Damping * _speeds[i];
				if (i > 0)
				{
					pull += Spread * (_offsets[i - 1] - _offsets[i]);
				}
				if (i < last)
				{
					pull += Spread * (_offsets[i + 1] - _offsets[i]);
				}
				_speeds[i] += pull * dt;
			}
			for (int i = 0; i <= last; i++)
			{
				_offsets[i] += _speeds[i] * dt;
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			FloatingAnchor anchor = other.GetComponent<FloatingAnchor>();
			if (anchor != null)
			{
				anchor.EnterWater(this);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			FloatingAnchor anchor = other.GetComponent<FloatingAnchor>();
			if (anchor != null)
			{
				anchor.ExitWater();
			}
		}

		/// <summary>
		/// Where the world x falls along the row: 0 at the left end, 1 at the right end.
		/// </summary>
		private float RowFraction(float x)
		{
			Build();
			Vector3 local = transform.InverseTransformPoint(new Vector3(x, transform.position.y, transform.position.z));
			return (local.x - _left.x) / (_right.x - _left.x);
		}

		/// <summary>
		/// Lays out the row on first use, so a collider added after this component still counts.
		/// </summary>
		private void Build()
		{
			if (_offsets != null)
			{
				return;
			}
			Collider body = GetComponent<Collider>();
			if (body != null && body.bounds.size.x > 0f)
			{
				Bounds b = body.bounds;
				_left = transform.InverseTransformPoint(new Vector3(b.min.x, b.max.y, transform.position.z));
				_right = transform.InverseTransformPoint(new Vector3(b.max.x, b.max.y, transform.position.z));
			}
			else
			{
				_left = new Vector3(-width / 2f, 0f, 0f);
				_right = new Vector3(width / 2f, 0f, 0f);
			}
			int count = Mathf.Max(vertexCount, 2);
			_offsets = new float[count];
			_speeds = new float[count];
		}
	}
}
