// Stand-in for Unity's rendering types (Camera, Renderer, Material, Texture2D, Mesh, ParticleSystem, Gizmos): state only, nothing drawn.
using System;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
		internal string file;	// the Resources path of the file it was read from
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format { get; private set; }
		Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
		}
		/// <summary>
		/// GetPixel always clamps coordinates here and ignores wrapMode, and GetPixelBilinear reads
		/// the single pixel at the truncated coordinate; Unity repeats or clamps by wrap mode and
		/// blends four pixels.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * width), (int)(v * height)); }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		/// <summary>
		/// An array of any length other than width*height throws here, whereas Unity also accepts a
		/// longer one.
		/// </summary>
		public void SetPixels(Color[] colors) { if (colors.Length == pixels.Length) colors.CopyTo(pixels, 0); else throw new ArgumentException("Array size must be at least width*height"); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; return true; }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// A new shader is made for any name here, whereas Unity returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader { get; set; }
		Texture texture;
		// The host's log shows which texture each material gets: its file in Resources, or its name where the art is missing.
		public Texture mainTexture { get { return texture; } set { texture = value; if (value != null) Debug.Log("Material " + name + ": texture " + (value.file ?? value.name)); } }
		public Color color { get; set; } = Color.white;
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public Vector2 mainTextureOffset { get; set; }
		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; shader = source.shader; texture = source.texture; color = source.color; }
		public void SetColor(string propertyName, Color color) { if (propertyName == "_Color") this.color = color; }
		public Color GetColor(string propertyName) { return color; }
		public void SetTexture(string propertyName, Texture texture) { if (propertyName == "_MainTex") mainTexture = texture; }
		public Texture GetTexture(string propertyName) { return mainTexture; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public int vertexCount { get { return vertices.Length; } }
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; }
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Optimize() { }
	}

	public sealed class Font : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public bool castShadows, receiveShadows;
		public Material material
		{
			// The shared material itself is returned here, whereas Unity's material getter gives
			// the renderer its own copy on first use.
			get { if (sharedMaterial == null) sharedMaterial = new Material((Shader)null) { name = "Default-Diffuse" }; return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { return new Material[] { material }; } set { sharedMaterial = value.Length > 0 ? value[0] : null; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
	}
	public class MeshRenderer : Renderer { }
	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public sealed class ParticleSystem : Component
	{
		public float emissionRate = 10f, startSize = 1f, startLifetime = 5f, startSpeed = 5f;
		public Color startColor = Color.white;
		public bool loop = true, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { }
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize = Screen.height / 2f;
		public bool orthographic = true;
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } set { } }

		// The first enabled camera tagged MainCamera; made on demand where the scene has none.
		public static Camera main
		{
			// A new camera is made here when none qualifies, whereas Unity returns null.
			get
			{
				foreach (Object o in Host.LiveObjects(typeof(Camera)))
					if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera") return (Camera)o;
				GameObject g = new GameObject("Main Camera");
				g.tag = "MainCamera";
				return g.AddComponent<Camera>();
			}
		}
		public static Camera mainCamera { get { return main; } }

		float HalfWidth { get { return orthographicSize * aspect; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// The mapping is always orthographic here and ignores orthographic, fieldOfView and
			// rect, unlike Unity's projection.
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * HalfWidth, c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / (2f * HalfWidth) + 0.5f, (w.y - c.y) / (2f * orthographicSize) + 0.5f, w.z - c.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w) { Vector3 v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
