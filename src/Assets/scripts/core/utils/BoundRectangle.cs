/*
 * Holds an axis-aligned rectangle defined by two scene Transforms, whose positions are read on
 * every property access, so moving either Transform moves the bounds at once. MinX, MaxX, MinY and
 * MaxY expect TopLeft to sit left of and above BottomRight. Width and Height use absolute
 * differences, but the centers, the gizmo and the containment test still depend on that
 * orientation.
 */
using UnityEngine;
using System;

namespace Assets.scripts.core.utils
{
	[Serializable]
	public class BoundRectangle
	{
		public Transform TopLeft;
		public Transform BottomRight;

		public float MinX
		{
			get
			{
				return TopLeft.position.x;
			}
		}

		public float MinY
		{
			get
			{
				return BottomRight.position.y;
			}
		}

		public float MaxX
		{
			get
			{
				return BottomRight.position.x;
			}
		}

		public float MaxY
		{
			get
			{
				return TopLeft.position.y;
			}
		}

		public float Width
		{
			get
			{
				var bottomRight = BottomRight.position;
				return Mathf.Abs(bottomRight.x - TopLeft.position.x);
			}
		}

		public float Height
		{
			get
			{
				var topLeft = TopLeft.position;
				return Mathf.Abs(topLeft.y - BottomRight.position.y);
			}
		}

		public float CenterX
		{
			get
			{
				// Measured from the left edge, so with TopLeft.x = 2 and BottomRight.x = 6, Width
				// is 4 and CenterX is 4.
				return TopLeft.position.x + Width / 2;
			}
		}

		public float CenterY
		{
			get
			{
				// Measured down from the top edge, so with TopLeft.y = 5 and BottomRight.y = 1,
				// Height is 4 and CenterY is 3.
				return TopLeft.position.y - Height / 2;
			}
		}

		public void DrawGizmo(Color color)
		{
			var center = new Vector3(CenterX, CenterY, 0);
			var size = new Vector3(Width, Height, 0);

			// Draw in-game gizmos.
			Gizmos.color = color;
			Gizmos.DrawCube(center, size);
		}

		/// <summary>
		/// All four comparisons are inclusive, so a point lying on an edge counts as inside.
		/// </summary>
		public bool IsPointInRectangle(Vector2 point)
		{
			return ((point.x >= MinX) &&
			(point.x <= MaxX) &&
			(point.y >= MinY) &&
			(point.y <= MaxY));
		}

	}
}
