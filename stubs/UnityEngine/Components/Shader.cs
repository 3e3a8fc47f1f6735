// Engine stand-in: Shader (nothing is drawn; a shader is a named object).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public Shader()
		{
			name = "";
		}

		/// <summary>A shader named so; the same object for the same name (made on first request).</summary>
		public static Shader Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Shader shader;
			if (found.TryGetValue(name, out shader) && !shader.destroyed)
			{
				return shader;
			}
			shader = new Shader();
			shader.name = name;
			found[name] = shader;
			return shader;
		}
	}
}
