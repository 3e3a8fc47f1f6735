// Engine stand-in: WWW. file:// URLs are read from disk. http(s) URLs are answered from this
// machine when the setting GAME_WEB_ROOT names a folder: https://host/path is served from
// <root>/host/path (a missing file answers 404). Without it, or for any other address, the server
// is not here, so the request ends at once with an error.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		/// <summary>Environment variable naming the folder that http(s) URLs are served from.</summary>
		public const string WebRootVariable = "GAME_WEB_ROOT";

		private byte[] data;
		private string errorValue;
		private Texture2D textureValue;

		public WWW(string url)
		{
			if (url.StartsWith("file://"))
			{
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				try
				{
					data = File.ReadAllBytes(path);
				}
				catch (Exception)
				{
					// Missing, a dangling link, no permission: the request ends with an error.
					errorValue = "Couldn't open file " + path;
				}
			}
			else
			{
				string root = Environment.GetEnvironmentVariable(WebRootVariable);
				Uri uri;
				if (!string.IsNullOrEmpty(root) && Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
				{
					string path = Path.Combine(root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
					if (File.Exists(path))
					{
						data = File.ReadAllBytes(path);
					}
					else
					{
						errorValue = "404 Not Found";
					}
				}
				else
				{
					errorValue = "Cannot connect to destination host";
				}
			}
			if (errorValue != null)
			{
				Debug.Log("[engine] WWW " + url + ": " + errorValue);
			}
		}

		public bool isDone
		{
			get { return true; }
		}

		public string error
		{
			get { return errorValue; }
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

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}
	}
}
