// Engine stand-in: Material (nothing is drawn; keeps its shader and the properties the code sets and reads).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A material: a shader plus named colours, floats and textures. The property tables are never
	/// changed in place (a write replaces the table), so copies never share a change.
	/// </summary>
	public class Material : Object
	{
		private const string ColorName = "_Color";
		private const string MainTexName = "_MainTex";

		private Shader shaderValue;
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private Dictionary<string, float> floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
		private int renderQueueValue = -1;

		// A blank material (Resources placeholder for a material asset).
		internal Material()
		{
			shaderValue = Shader.Find("Standard");
			name = "";
		}

		public Material(Shader shader)
		{
			shaderValue = shader;
			name = "";
		}

		/// <summary>A copy of the source's shader and properties.</summary>
		public Material(Material source)
		{
			shaderValue = source.shaderValue;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			textureScales = new Dictionary<string, Vector2>(source.textureScales);
			renderQueueValue = source.renderQueueValue;
			name = source.name;
		}

		public Shader shader
		{
			get { return shaderValue; }
			set { shaderValue = value; }
		}

		/// <summary>The "_Color" property (white until set).</summary>
		public Color color
		{
			get { return GetColor(ColorName); }
			set { SetColor(ColorName, value); }
		}

		/// <summary>The "_MainTex" property.</summary>
		public Texture mainTexture
		{
			get { return GetTexture(MainTexName); }
			set { SetTexture(MainTexName, value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale(MainTexName); }
			set { SetTextureScale(MainTexName, value); }
		}

		/// <summary>The queue set by the code, else the usual geometry queue (2000).</summary>
		public int renderQueue
		{
			get { return renderQueueValue >= 0 ? renderQueueValue : 2000; }
			set { renderQueueValue = value; }
		}

		/// <summary>True for the properties set on this material, and for "_Color" and "_MainTex".</summary>
		public bool HasProperty(string propertyName)
		{
			if (propertyName == ColorName || propertyName == MainTexName)
			{
				return true;
			}
			return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName)
				|| textureScales.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color value)
		{
			colors = With(colors, propertyName, value);
		}

		/// <summary>The colour set under the name; white for "_Color" and clear (0,0,0,0) for others until set.</summary>
		public Color GetColor(string propertyName)
		{
			Color value;
			if (colors.TryGetValue(propertyName, out value))
			{
				return value;
			}
			return propertyName == ColorName ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetFloat(string propertyName, float value)
		{
			floats = With(floats, propertyName, value);
		}

		/// <summary>The float set under the name; 0 until set.</summary>
		public float GetFloat(string propertyName)
		{
			float value;
			floats.TryGetValue(propertyName, out value);
			return value;
		}

		public void SetTexture(string propertyName, Texture value)
		{
			textures = With(textures, propertyName, value);
		}

		/// <summary>The texture set under the name; null until set.</summary>
		public Texture GetTexture(string propertyName)
		{
			Texture value;
			textures.TryGetValue(propertyName, out value);
			return value;
		}

		private void SetTextureScale(string propertyName, Vector2 value)
		{
			textureScales = With(textureScales, propertyName, value);
		}

		// The tiling set under the name; (1, 1) until set.
		private Vector2 GetTextureScale(string propertyName)
		{
			Vector2 value;
			return textureScales.TryGetValue(propertyName, out value) ? value : new Vector2(1f, 1f);
		}

		// A new table holding the old entries and the new value.
		private static Dictionary<string, T> With<T>(Dictionary<string, T> table, string key, T value)
		{
			Dictionary<string, T> copy = new Dictionary<string, T>(table);
			copy[key] = value;
			return copy;
		}
	}
}
