// Engine stand-in: Renderer and MeshRenderer (nothing is drawn; they keep the state the code sets and reads).
using System;

namespace UnityEngine
{
	/// <summary>
	/// A renderer with its own enabled flag, its materials and world bounds. Reading `material`
	/// gives this renderer's own copy of its shared material, made once, as the engine does.
	/// Material arrays are never changed in place, so copies made by Instantiate never share a
	/// change.
	/// </summary>
	public class Renderer : Component
	{
		private bool enabledValue = true;
		private Material[] sharedMaterialArray = new Material[0];
		// The materials this renderer copied for itself; a copy made by Instantiate starts without
		// any, so it makes its own on first use.
		[NonSerialized] private Material[] ownedMaterials;

		/// <summary>Set by the engine's frame loop (visibility pass): false until a camera sees it.</summary>
		[NonSerialized] internal bool visible;

		public bool enabled
		{
			get { return enabledValue; }
			set { enabledValue = value; }
		}

		public bool isVisible
		{
			get { return visible; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])sharedMaterialArray.Clone(); }
			set { sharedMaterialArray = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		/// <summary>This renderer's own copy of its first material (made on first use).</summary>
		public Material material
		{
			get { return OwnCopy(0); }
			set { SetSlot(0, value); }
		}

		/// <summary>This renderer's own copies of all its materials.</summary>
		public Material[] materials
		{
			get
			{
				if (sharedMaterialArray.Length == 0)
				{
					return new Material[] { OwnCopy(0) };
				}
				Material[] result = new Material[sharedMaterialArray.Length];
				for (int i = 0; i < result.Length; i++)
				{
					result[i] = OwnCopy(i);
				}
				return result;
			}
			set { sharedMaterials = value; }
		}

		/// <summary>World-space bounds of what this renderer shows; zero size at the position when it shows nothing.</summary>
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 position = t != null ? t.position : Vector3.zero;
				Bounds local;
				if (t == null || !TryGetLocalBounds(out local))
				{
					return new Bounds(position, Vector3.zero);
				}
				Vector3 min = local.min;
				Vector3 max = local.max;
				Matrix4x4 m = t.localToWorldMatrix;
				Bounds world = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
					world.Encapsulate(m.MultiplyPoint3x4(corner));
				}
				return world;
			}
		}

		/// <summary>Bounds in the object's own space: from the MeshFilter's mesh or a TextMesh.</summary>
		internal virtual bool TryGetLocalBounds(out Bounds local)
		{
			if (gameObject != null)
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null && filter.sharedMesh != null)
				{
					local = filter.sharedMesh.bounds;
					return true;
				}
				TextMesh text = GetComponent<TextMesh>();
				if (text != null)
				{
					local = text.LocalBounds();
					return true;
				}
			}
			local = new Bounds(Vector3.zero, Vector3.zero);
			return false;
		}

		private void SetSlot(int index, Material value)
		{
			int length = Math.Max(sharedMaterialArray.Length, index + 1);
			Material[] copy = new Material[length];
			Array.Copy(sharedMaterialArray, copy, sharedMaterialArray.Length);
			copy[index] = value;
			sharedMaterialArray = copy;
		}

		private bool Owns(Material m)
		{
			if (ownedMaterials == null || ReferenceEquals(m, null))
			{
				return false;
			}
			foreach (Material owned in ownedMaterials)
			{
				if (ReferenceEquals(owned, m))
				{
					return true;
				}
			}
			return false;
		}

		private Material OwnCopy(int index)
		{
			Material shared = index < sharedMaterialArray.Length ? sharedMaterialArray[index] : null;
			if (!ReferenceEquals(shared, null) && Owns(shared) && !shared.destroyed)
			{
				return shared;
			}
			Material copy;
			if (shared == null)
			{
				// Blank art: a renderer without a material gets a plain one of its own.
				copy = new Material(Shader.Find("Standard"));
				copy.name = "Default-Material (Instance)";
			}
			else
			{
				copy = new Material(shared);
				copy.name = shared.name + " (Instance)";
			}
			SetSlot(index, copy);
			Material[] owned = new Material[(ownedMaterials != null ? ownedMaterials.Length : 0) + 1];
			if (ownedMaterials != null)
			{
				Array.Copy(ownedMaterials, owned, ownedMaterials.Length);
			}
			owned[owned.Length - 1] = copy;
			ownedMaterials = owned;
			return copy;
		}
	}

	/// <summary>Shows the mesh of the MeshFilter beside it (or a TextMesh's text).</summary>
	public class MeshRenderer : Renderer
	{
	}
}
