// Engine stand-in: WWW. file:// URLs are read from disk; any other address is a server that is not
// here, so the request ends at once with an error.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private string urlValue;
		private byte[] data;
		private string errorValue;
		private Texture2D textureValue;

		public WWW(string url)
		{
			urlValue = url;
			if (url.StartsWith("file://"))
			{
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				if (File.Exists(path))
				{
					data = File.ReadAllBytes(path);
				}
				else
				{
					errorValue = "Couldn't open file " + path;
				}
			}
			else
			{
				errorValue = "Cannot connect to destination host";
			}
			if (errorValue != null)
			{
				Debug.Log("[engine] WWW " + url + ": " + errorValue);
			}
		}

		public string url
		{
			get { return urlValue; }
		}

		public bool isDone
		{
			get { return true; }
		}

		public float progress
		{
			get { return 1f; }
		}

		public string error
		{
			get { return errorValue; }
		}

		public byte[] bytes
		{
			get { return data != null ? data : new byte[0]; }
		}

		public string text
		{
			get { return data != null ? Encoding.UTF8.GetString(data) : ""; }
		}

		public Texture2D texture
		{
			get
			{
				if (textureValue == null)
				{
					textureValue = new Texture2D(2, 2);
					if (data != null)
					{
						textureValue.LoadImage(data);
					}
				}
				return textureValue;
			}
		}

		public void Dispose()
		{
		}

		public static string UnEscapeURL(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}
	}
}
