// Stand-in for the Unity engine (UnityEngine.WWW/AssetBundle): an http(s) URL is read from EngineHost.WwwFolder/<host>/<path>; no folder or no file gives an error, as with no network. Reads finish at once.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private readonly string m_Url;
		private readonly byte[] m_Bytes = new byte[0];
		private readonly string m_Error;

		public WWW(string url)
		{
			m_Url = url ?? "";
			string file;
			m_Error = Resolve(m_Url, out file);
			if (m_Error == null)
			{
				m_Bytes = File.ReadAllBytes(file);
			}
			else
			{
				Debug.Log("WWW " + m_Url + ": " + m_Error);
			}
		}

		private static string Resolve(string url, out string file)
		{
			file = null;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				return "Malformed URL";
			}
			if (uri.IsFile)
			{
				file = uri.LocalPath;
				return File.Exists(file) ? null : "Couldn't open file " + file;
			}
			if (uri.Scheme != "http" && uri.Scheme != "https")
			{
				return "Unsupported protocol";
			}
			string folder = EngineHost.WwwFolder;
			if (folder == null || !Directory.Exists(Path.Combine(folder, uri.Host)))
			{
				return "Could not resolve host: " + uri.Host;
			}
			string path = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
			file = Path.Combine(folder, uri.Host, path.Length == 0 ? "index.html" : path);
			return File.Exists(file) ? null : "404 Not Found";
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			// The version is ignored and nothing is cached, unlike Unity.
			return new WWW(url);
		}

		public string url
		{
			get { return m_Url; }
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
			get { return m_Error; }
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); }
		}

		public Texture2D texture
		{
			// This is always a blank 2x2 texture; Unity decodes the downloaded bytes.
			get { return new Texture2D(2, 2); }
		}

		public AssetBundle assetBundle
		{
			get { return m_Error == null ? new AssetBundle() : null; }
		}

		public void Dispose()
		{
		}
	}

	// A downloaded asset bundle: its assets are looked up like Resources.Load (placeholders).
	public class AssetBundle : Object
	{
		public Object LoadAsset(string name, Type type)
		{
			return Resources.Load(name, type);
		}

		public Object LoadAsset(string name)
		{
			return Resources.Load(name);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}
