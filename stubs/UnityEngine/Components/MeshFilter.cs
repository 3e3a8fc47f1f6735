// Engine stand-in: MeshFilter (nothing is drawn; hands its mesh to the renderer beside it).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Holds a mesh. Reading `mesh` gives this filter's own copy of the shared mesh (made once; an
	/// empty one when there is none), as the engine does; a copy made by Instantiate makes its own
	/// copy again on first use.
	/// </summary>
	public sealed class MeshFilter : Component
	{
		private Mesh sharedMeshValue;
		[NonSerialized] private Mesh ownedMesh;

		public Mesh sharedMesh
		{
			get { return sharedMeshValue; }
			set
			{
				sharedMeshValue = value;
				ownedMesh = null;
			}
		}

		public Mesh mesh
		{
			get
			{
				if (sharedMeshValue == null)
				{
					Mesh blank = new Mesh();
					blank.name = "Instance";
					sharedMeshValue = blank;
					ownedMesh = blank;
				}
				else if (!ReferenceEquals(ownedMesh, sharedMeshValue))
				{
					Mesh copy = new Mesh(sharedMeshValue);
					copy.name = sharedMeshValue.name + " Instance";
					sharedMeshValue = copy;
					ownedMesh = copy;
				}
				return sharedMeshValue;
			}
			set
			{
				sharedMeshValue = value;
				ownedMesh = value;
			}
		}
	}
}
