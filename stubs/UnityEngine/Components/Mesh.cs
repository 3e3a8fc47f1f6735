// Engine stand-in: Mesh (nothing is drawn; keeps vertices, triangles, uvs and colours, with real bounds).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Mesh data. Reading an array gives a copy and assigning copies it, as the engine does, so an
	/// edit takes effect only when assigned back. Setting vertices or triangles recomputes the bounds.
	/// </summary>
	public sealed class Mesh : Object
	{
		private Vector3[] verticesValue = new Vector3[0];
		private int[] trianglesValue = new int[0];
		private Vector2[] uvValue = new Vector2[0];
		private Color[] colorsValue = new Color[0];
		private Bounds boundsValue;

		public Mesh()
		{
			name = "";
		}

		// A copy of another mesh (the instance a MeshFilter makes for itself).
		internal Mesh(Mesh source)
		{
			verticesValue = source.verticesValue;
			trianglesValue = source.trianglesValue;
			uvValue = source.uvValue;
			colorsValue = source.colorsValue;
			boundsValue = source.boundsValue;
			name = source.name;
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])verticesValue.Clone(); }
			set
			{
				verticesValue = value != null ? (Vector3[])value.Clone() : new Vector3[0];
				RecalculateBounds();
			}
		}

		public int[] triangles
		{
			get { return (int[])trianglesValue.Clone(); }
			set
			{
				int[] t = value != null ? (int[])value.Clone() : new int[0];
				foreach (int index in t)
				{
					if (index < 0 || index >= verticesValue.Length)
					{
						Debug.LogError("Mesh.triangles is out of bounds. The supplied triangle indices refer to vertices that don't exist.");
						return;
					}
				}
				trianglesValue = t;
				RecalculateBounds();
			}
		}

		public Vector2[] uv
		{
			get { return (Vector2[])uvValue.Clone(); }
			set { uvValue = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public Color[] colors
		{
			get { return (Color[])colorsValue.Clone(); }
			set { colorsValue = value != null ? (Color[])value.Clone() : new Color[0]; }
		}

		/// <summary>Bounds of the vertices in the mesh's own space.</summary>
		public Bounds bounds
		{
			get { return boundsValue; }
			set { boundsValue = value; }
		}

		public void RecalculateBounds()
		{
			if (verticesValue.Length == 0)
			{
				boundsValue = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(verticesValue[0], Vector3.zero);
			for (int i = 1; i < verticesValue.Length; i++)
			{
				b.Encapsulate(verticesValue[i]);
			}
			boundsValue = b;
		}

		/// <summary>Normals are not kept, as nothing is drawn.</summary>
		public void RecalculateNormals()
		{
		}
	}
}
