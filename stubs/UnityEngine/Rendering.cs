// Stand-in for the Unity engine's rendering (UnityEngine.Renderer/Material/Shader/Texture2D/Mesh/Camera/Light/ParticleSystem/Animator): nothing is drawn, state is kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material m_Material;
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool useLightProbes { get; set; }

		// One material per renderer, made on first read.
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
					m_Material.name = "Default-Material (Instance)";
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		/// <summary>
		/// Unity's Shader.Find returns null when no shader has that name; this stub always returns
		/// a new Shader carrying the name it was asked for.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { m_Textures["_MainTex"] = value; }
		}

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		// No screen to read from: the texture stays blank.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		/// <summary>
		/// Unity uploads the texture's pixels to the GPU here; this stub does nothing.
		/// </summary>
		public void Apply()
		{
		}

		// A valid, blank (transparent) PNG of the texture's size.
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, m_Width);
			int h = Math.Max(1, m_Height);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			PutInt(ihdr, 0, w);
			PutInt(ihdr, 4, h);
			ihdr[8] = 8;
			ihdr[9] = 6;
			WriteChunk(png, "IHDR", ihdr);
			MemoryStream data = new MemoryStream();
			using (ZLibStream z = new ZLibStream(data, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + w * 4];
				for (int y = 0; y < h; y++)
				{
					z.Write(row, 0, row.Length);
				}
			}
			WriteChunk(png, "IDAT", data.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Takes the size from a PNG header; false when the data is not a PNG.
		public bool LoadImage(byte[] data)
		{
			// Unity also decodes JPG data and loads the pixels into the texture; this stub accepts
			// only data that opens like a PNG and takes just the width and height from its header.
			if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71)
			{
				return false;
			}
			m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}

		private static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++)
			{
				head[4 + i] = (byte)type[i];
			}
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
			crc = Crc(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
			byte[] c = new byte[4];
			PutInt(c, 0, (int)crc);
			s.Write(c, 0, 4);
		}

		private static uint Crc(uint crc, byte[] b, int start, int count)
		{
			for (int i = start; i < start + count; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
				}
			}
			return crc;
		}
	}

	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];

		// Copies in and out, as Unity does.
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		/// <summary>
		/// No normals are computed here, unlike Unity.
		/// </summary>
		public void RecalculateNormals()
		{
		}
	}

	public class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
				{
					m_Mesh = new Mesh();
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.AllGameObjects())
				{
					Camera camera = go.activeInHierarchy && go.CompareTag("MainCamera") ? go.GetComponent<Camera>() : null;
					if (camera != null && camera.enabled)
					{
						return camera;
					}
				}
				return null;
			}
		}

		// Perspective projection from the camera's transform; the screen is Screen.width x Screen.height.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (Math.Abs(local.z) < 1e-6f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			float aspect = (float)Screen.width / Screen.height;
			float nx = local.x / (local.z * tan * aspect);
			float ny = local.y / (local.z * tan);
			return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, local.z);
		}

		// The inverse of WorldToViewportPoint: z is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = new Vector3((position.x * 2f - 1f) * position.z * tan * aspect, (position.y * 2f - 1f) * position.z * tan, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Light : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float playbackSpeed { get; set; } = 1f;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>
		/// Unlike Unity, no particles are emitted and isPlaying is left as it was.
		/// </summary>
		public void Emit(int count)
		{
		}
	}

	public class Animator : Behaviour
	{
		// The last state asked for (nothing is animated).
		public string CurrentState { get; private set; }

		public void Play(string stateName)
		{
			CurrentState = stateName;
		}
	}
}
