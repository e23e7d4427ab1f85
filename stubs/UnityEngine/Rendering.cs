// Stand-in for Unity's engine (UnityEngine): cameras, renderers, materials, meshes, textures, text. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Cameras, renderers, materials, meshes, textures and text are kept as plain data, and nothing
	/// is drawn. Camera maps points between world, viewport and screen space using its transform,
	/// its field of view or orthographic size, and the Screen size. Renderer and MeshFilter give
	/// each component its own copy of the shared material or mesh on first read. Material keeps its
	/// properties in dictionaries and returns defaults for names that were never set.
	/// </summary>
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum TextAlignment
	{
		Left,
		Center,
		Right
	}

	public class Camera : Behaviour
	{
		[SerializeField] internal bool m_orthographic;
		[SerializeField] internal float m_orthographicSize = 5f;
		[SerializeField] internal float m_fieldOfView = 60f;
		[SerializeField] internal float m_nearClipPlane = 0.3f;
		[SerializeField] internal float m_farClipPlane = 1000f;
		[SerializeField] internal float m_depth;
		[SerializeField] internal int m_cullingMask = -1;
		[SerializeField] internal Rect m_rect = new Rect(0f, 0f, 1f, 1f);
		private float m_aspect = -1f;

		public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
		public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
		public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }
		public float nearClipPlane { get { return m_nearClipPlane; } set { m_nearClipPlane = value; } }
		public float farClipPlane { get { return m_farClipPlane; } set { m_farClipPlane = value; } }
		public float depth { get { return m_depth; } set { m_depth = value; } }
		public int cullingMask { get { return m_cullingMask; } set { m_cullingMask = value; } }
		public Rect rect { get { return m_rect; } set { m_rect = value; } }

		public Rect pixelRect
		{
			get { return new Rect(m_rect.x * Screen.width, m_rect.y * Screen.height, m_rect.width * Screen.width, m_rect.height * Screen.height); }
			set
			{
				float w = Mathf.Max(1, Screen.width);
				float h = Mathf.Max(1, Screen.height);
				m_rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		public float aspect
		{
			get
			{
				if (m_aspect > 0f)
				{
					return m_aspect;
				}
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { m_aspect = value; }
		}

		public void ResetAspect()
		{
			m_aspect = -1f;
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = o as Camera;
					if (c != null && c.enabled && c.gameObject.activeInHierarchy)
					{
						list.Add(c);
					}
				}
				return list.ToArray();
			}
		}

		public static Camera main
		{
			get
			{
				Camera[] cams = allCameras;
				foreach (Camera c in cams)
				{
					if (c.gameObject.tag == "MainCamera")
					{
						return c;
					}
				}
				// Unity gives null when no enabled camera is tagged MainCamera. This stub instead
				// falls back to the first active camera it finds, and gives null only when there
				// is none.
				return cams.Length > 0 ? cams[0] : null;
			}
		}

		// Camera space: x right, y up, z = distance along transform.forward.
		private Vector3 ToCamera(Vector3 world)
		{
			return Quaternion.Inverse(transform.rotation) * (world - transform.position);
		}

		private Vector3 FromCamera(Vector3 local)
		{
			return transform.position + transform.rotation * local;
		}

		private Vector2 HalfExtentsAt(float distance)
		{
			float h = m_orthographic ? m_orthographicSize : MathF.Tan(m_fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = ToCamera(position);
			Vector2 half = HalfExtentsAt(c.z);
			return new Vector3((c.x / half.x + 1f) * 0.5f, (c.y / half.y + 1f) * 0.5f, c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtentsAt(position.z);
			return FromCamera(new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect p = pixelRect;
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return ViewportToWorldPoint(new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, m_nearClipPlane));
			Vector3 dir = m_orthographic ? transform.rotation * Vector3.forward : near - transform.position;
			return new Ray(near, dir);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] internal bool m_enabled = true;
		[SerializeField] internal Material m_sharedMaterial;
		private Material m_instance;
		private Renderer m_instanceOwner;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public Material sharedMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; } }

		// Like Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (m_instance != null && ReferenceEquals(m_instanceOwner, this) && ReferenceEquals(m_instance, m_sharedMaterial))
				{
					return m_instance;
				}
				Material copy = m_sharedMaterial != null ? new Material(m_sharedMaterial) : new Material(Shader.Find("Diffuse"));
				copy.name = (m_sharedMaterial != null ? m_sharedMaterial.name : "Default-Diffuse") + " (Instance)";
				material = copy;
				return copy;
			}
			set
			{
				m_sharedMaterial = value;
				m_instance = value;
				m_instanceOwner = this;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		[SerializeField] internal Vector3[] m_positions = new Vector3[0];
		[SerializeField] internal float m_startWidth = 1f;
		[SerializeField] internal float m_endWidth = 1f;
		[SerializeField] internal Color m_startColor = Color.white;
		[SerializeField] internal Color m_endColor = Color.white;
		[SerializeField] internal bool m_useWorldSpace = true;

		public bool useWorldSpace { get { return m_useWorldSpace; } set { m_useWorldSpace = value; } }
		public int positionCount { get { return m_positions.Length; } }
		public float startWidth { get { return m_startWidth; } }
		public float endWidth { get { return m_endWidth; } }
		public Color startColor { get { return m_startColor; } }
		public Color endColor { get { return m_endColor; } }

		public void SetVertexCount(int count)
		{
			Vector3[] p = new Vector3[Math.Max(0, count)];
			Array.Copy(m_positions, p, Math.Min(p.Length, m_positions.Length));
			m_positions = p;
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return m_positions[index];
		}

		public void SetWidth(float start, float end)
		{
			m_startWidth = start;
			m_endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			m_startColor = start;
			m_endColor = end;
		}
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		public int renderQueue { get; set; }

		public static Shader Find(string name)
		{
			Shader s;
			// Unity returns null for a shader name it does not know. This stub makes and caches a
			// shader for any name, so a lookup never fails.
			if (!s_shaders.TryGetValue(name ?? "", out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				// The render queue is guessed from the name rather than read from a real shader.
				// For example, "Particles/Additive" gives 3000 and "Diffuse" gives 2000.
				s.renderQueue = name != null && (name.Contains("Alpha") || name.Contains("Transparent") || name.Contains("Particles")) ? 3000 : 2000;
				s_shaders[name ?? ""] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
		private int m_renderQueue = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_renderQueue = source.m_renderQueue;
			foreach (KeyValuePair<string, Color> p in source.m_colors) m_colors[p.Key] = p.Value;
			foreach (KeyValuePair<string, float> p in source.m_floats) m_floats[p.Key] = p.Value;
			foreach (KeyValuePair<string, Texture> p in source.m_textures) m_textures[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in source.m_offsets) m_offsets[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in source.m_scales) m_scales[p.Key] = p.Value;
		}

		public Shader shader { get; set; }

		public int renderQueue
		{
			get { return m_renderQueue >= 0 ? m_renderQueue : shader != null ? shader.renderQueue : 2000; }
			set { m_renderQueue = value; }
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public Color GetColor(string propertyName)
		{
			Color c;
			return m_colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color value)
		{
			m_colors[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return m_floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetFloat(string propertyName, float value)
		{
			m_floats[propertyName] = value;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			m_textures[propertyName] = texture;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			m_offsets[propertyName] = offset;
		}

		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return m_scales.TryGetValue(propertyName, out v) ? v : new Vector2(1f, 1f);
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			m_scales[propertyName] = scale;
		}
	}

	public class Mesh : Object
	{
		private Vector3[] m_vertices = new Vector3[0];
		private Vector3[] m_normals = new Vector3[0];
		private Vector2[] m_uv = new Vector2[0];
		private Color[] m_colors = new Color[0];
		private int[] m_triangles = new int[0];

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			m_vertices = source.m_vertices;
			m_normals = source.m_normals;
			m_uv = source.m_uv;
			m_colors = source.m_colors;
			m_triangles = source.m_triangles;
			bounds = source.bounds;
		}

		// Arrays are copied in and out, as in Unity.
		public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_normals); } set { m_normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
		public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }
		public int[] triangles { get { return Copy(m_triangles); } set { m_triangles = Copy(value); } }
		public int vertexCount { get { return m_vertices.Length; } }
		public Bounds bounds { get; set; }

		internal Vector3[] VerticesNoCopy { get { return m_vertices; } }
		internal int[] TrianglesNoCopy { get { return m_triangles; } }

		private static T[] Copy<T>(T[] a)
		{
			return a == null ? new T[0] : (T[])a.Clone();
		}

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_normals = new Vector3[0];
			m_uv = new Vector2[0];
			m_colors = new Color[0];
			m_triangles = new int[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			foreach (Vector3 v in m_vertices)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_vertices.Length];
			for (int i = 0; i + 2 < m_triangles.Length; i += 3)
			{
				int a = m_triangles[i];
				int b = m_triangles[i + 1];
				int c = m_triangles[i + 2];
				Vector3 face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++)
			{
				n[i] = n[i].normalized;
			}
			m_normals = n;
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField] internal Mesh m_sharedMesh;
		private Mesh m_instance;
		private MeshFilter m_instanceOwner;

		public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; } }

		// Like Unity, the first read gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (m_instance != null && ReferenceEquals(m_instanceOwner, this) && ReferenceEquals(m_instance, m_sharedMesh))
				{
					return m_instance;
				}
				mesh = m_sharedMesh != null ? new Mesh(m_sharedMesh) : new Mesh();
				return m_instance;
			}
			set
			{
				m_sharedMesh = value;
				m_instance = value;
				m_instanceOwner = this;
			}
		}
	}

	public class Texture : Object
	{
		private int m_width;
		private int m_height;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; }
		public byte[] encodedData { get; private set; }

		// Reads the size from a PNG or JPEG header and keeps the bytes; anything else becomes an 8x8 placeholder.
		public bool LoadImage(byte[] data)
		{
			encodedData = data;
			int w;
			int h;
			if (ReadPngSize(data, out w, out h) || ReadJpegSize(data, out w, out h))
			{
				width = w;
				height = h;
				return true;
			}
			width = 8;
			height = 8;
			return false;
		}

		/// <summary>
		/// Both Apply overloads do nothing here, whereas Unity uploads pending pixel changes to the
		/// GPU. This stub keeps no pixels to upload.
		/// </summary>
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		private static int BigEndian(byte[] d, int i, int count)
		{
			int v = 0;
			for (int k = 0; k < count; k++)
			{
				v = (v << 8) | d[i + k];
			}
			return v;
		}

		private static bool ReadPngSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G')
			{
				return false;
			}
			w = BigEndian(d, 16, 4);
			h = BigEndian(d, 20, 4);
			return true;
		}

		private static bool ReadJpegSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
			{
				return false;
			}
			int i = 2;
			while (i + 3 < d.Length)
			{
				if (d[i] != 0xFF)
				{
					return false;
				}
				byte marker = d[i + 1];
				if (marker == 0xFF)
				{
					i++;
					continue;
				}
				if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD9))
				{
					i += 2;
					continue;
				}
				int length = BigEndian(d, i + 2, 2);
				bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
				if (sof && i + 8 < d.Length)
				{
					h = BigEndian(d, i + 5, 2);
					w = BigEndian(d, i + 7, 2);
					return true;
				}
				i += 2 + length;
			}
			return false;
		}
	}

	// A placeholder movie: it "plays" for its duration (default 0 s, so it ends at once) in game time.
	public class MovieTexture : Texture
	{
		private AudioClip m_audioClip;
		private bool m_playing;
		private float m_position;
		private float m_stamp;

		public float duration { get; set; }
		public bool loop { get; set; }

		public AudioClip audioClip
		{
			get
			{
				if (m_audioClip == null)
				{
					m_audioClip = new AudioClip();
					m_audioClip.name = name;
					m_audioClip.length = duration;
				}
				return m_audioClip;
			}
		}

		private float Position { get { return m_playing ? m_position + (Time.time - m_stamp) : m_position; } }

		public bool isPlaying
		{
			get
			{
				if (m_playing && !loop && Position >= duration)
				{
					m_playing = false;
					m_position = 0f;
				}
				return m_playing;
			}
		}

		public void Play()
		{
			if (!isPlaying)
			{
				m_stamp = Time.time;
				m_playing = true;
			}
		}

		public void Pause()
		{
			if (isPlaying)
			{
				m_position = Position;
				m_playing = false;
			}
		}

		public void Stop()
		{
			m_playing = false;
			m_position = 0f;
		}
	}

	public class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}

		public Material material { get; set; }
	}

	public class TextMesh : Component
	{
		[SerializeField] internal string m_text = "";
		[SerializeField] internal Font m_font;
		[SerializeField] internal Color m_color = Color.white;
		[SerializeField] internal TextAnchor m_anchor = TextAnchor.UpperLeft;
		[SerializeField] internal TextAlignment m_alignment = TextAlignment.Left;

		public string text { get { return m_text; } set { m_text = value; } }
		public Font font { get { return m_font; } set { m_font = value; } }
		public Color color { get { return m_color; } set { m_color = value; } }
		public TextAnchor anchor { get { return m_anchor; } set { m_anchor = value; } }
		public TextAlignment alignment { get { return m_alignment; } set { m_alignment = value; } }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
