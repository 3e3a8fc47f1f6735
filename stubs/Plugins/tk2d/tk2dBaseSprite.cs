// Stand-in for 2D Toolkit (not the plug-in): sprites. The art is blank: a sprite keeps its collection, sprite id/name,
// colour, scale and flips, and keeps a quad mesh on its MeshFilter sized from its sprite definition
// and scale (so that renderer and collider bounds follow it), its vertices coloured with the sprite's
// colour. Nothing is drawn.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] private tk2dSpriteCollectionData collection;
	[SerializeField] private int _spriteId;
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private Vector3 _scale = Vector3.one;

	[System.NonSerialized] private Mesh mesh;

	protected virtual void Awake()
	{
		Build();
	}

	// The sprite collection; a sprite never given one uses a blank collection.
	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (collection == null)
			{
				collection = tk2dSpriteCollectionData.Blank;
			}
			return collection;
		}
		set
		{
			collection = value;
			Build();
		}
	}

	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			_spriteId = value < 0 ? 0 : value;
			Build();
		}
	}

	// The definition of the current sprite (made on demand in a blank collection).
	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection.DefinitionAt(_spriteId); }
	}

	public Color color
	{
		get { return _color; }
		set
		{
			_color = value;
			if (mesh != null)
			{
				mesh.colors = new Color[] { value, value, value, value };
			}
		}
	}

	// Scale of the sprite mesh (not of the transform).
	public Vector3 scale
	{
		get { return _scale; }
		set
		{
			_scale = value;
			Build();
		}
	}

	public bool FlipX
	{
		get { return _scale.x < 0f; }
		set
		{
			_scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x);
			Build();
		}
	}

	public bool FlipY
	{
		get { return _scale.y < 0f; }
		set
		{
			_scale.y = value ? -Mathf.Abs(_scale.y) : Mathf.Abs(_scale.y);
			Build();
		}
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public void SetSprite(string spriteName)
	{
		spriteId = Collection.GetSpriteIdByName(spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		collection = newCollection;
		spriteId = Collection.GetSpriteIdByName(spriteName);
	}

	// Rebuilds the mesh from the current definition and scale.
	public void Build()
	{
		EnsureMesh();
		Bounds b = GetBounds();
		Vector3 min = b.min;
		Vector3 max = b.max;
		mesh.vertices = new Vector3[]
		{
			new Vector3(min.x, min.y, 0f),
			new Vector3(max.x, min.y, 0f),
			new Vector3(min.x, max.y, 0f),
			new Vector3(max.x, max.y, 0f)
		};
		mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
		mesh.triangles = new int[] { 0, 3, 1, 2, 3, 0 };
		mesh.colors = new Color[] { _color, _color, _color, _color };
		mesh.bounds = b;
	}

	// Bounds of the sprite in its local space: the definition's bounds times the sprite scale.
	public Bounds GetBounds()
	{
		Bounds def = CurrentSprite.bounds;
		Vector3 center = Vector3.Scale(def.center, _scale);
		Vector3 size = Vector3.Scale(def.size, _scale);
		return new Bounds(center, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
	}

	// Adds (or refits) a BoxCollider around the sprite.
	public void CreateSimpleBoxCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null)
		{
			box = gameObject.AddComponent<BoxCollider>();
		}
		Bounds b = GetBounds();
		box.center = new Vector3(b.center.x, b.center.y, 0f);
		box.size = new Vector3(b.size.x, b.size.y, Mathf.Max(b.size.z, 0.2f));
	}

	// A new object holding a T that shows the given region of the texture. The anchor is in pixels
	// from the region's top-left corner and becomes the sprite's origin.
	public static GameObject CreateFromTexture<T>(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor) where T : tk2dBaseSprite
	{
		float pixelsPerUnit = size != null && size.pixelsPerMeter > 0f ? size.pixelsPerMeter : 100f;
		tk2dSpriteCollectionData data = new tk2dSpriteCollectionData();
		data.name = texture != null ? texture.name : "texture";
		tk2dSpriteDefinition def = new tk2dSpriteDefinition();
		def.name = data.name;
		def.bounds = new Bounds(
			new Vector3((region.width * 0.5f - anchor.x) / pixelsPerUnit, (anchor.y - region.height * 0.5f) / pixelsPerUnit, 0f),
			new Vector3(region.width / pixelsPerUnit, region.height / pixelsPerUnit, 0f));
		data.AddDefinition(def);

		GameObject go = new GameObject("Sprite");
		T sprite = go.AddComponent<T>();
		sprite.SetSprite(data, 0);
		return go;
	}

	// Gives the object the mesh parts a sprite renders through. Each sprite owns its mesh (the field
	// is not copied into a clone, whose Awake makes its own).
	private void EnsureMesh()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
		{
			filter = gameObject.AddComponent<MeshFilter>();
		}
		if (GetComponent<MeshRenderer>() == null)
		{
			MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
			meshRenderer.material = new Material(Shader.Find("tk2d/BlendVertexColor"));
		}
		if (mesh == null)
		{
			mesh = new Mesh();
			mesh.name = "tk2d sprite mesh";
			filter.mesh = mesh;
		}
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}
