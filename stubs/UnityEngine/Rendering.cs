// Part of the Unity engine stand-in: cameras, renderers, materials, textures, colliders and particles (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		/// <summary>
		/// A camera here starts orthographic, whereas a new Unity camera starts with a perspective
		/// projection.
		/// </summary>
		public bool orthographic = true;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.SceneObjectsOfType(typeof(Camera), false))
				{
					Camera c = (Camera)o;
					if (c.mEnabled && c.gameObject.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = new List<Camera>();
				foreach (Object o in Engine.SceneObjectsOfType(typeof(Camera), false))
				{
					if (((Camera)o).mEnabled) l.Add((Camera)o);
				}
				return l.ToArray();
			}
		}

		public float aspect { get { return Screen.width * rect.width / Math.Max(1f, Screen.height * rect.height); } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		// Orthographic linear map between screen pixels and the camera's view.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			// The orthographic map is used even when orthographic is false and fieldOfView is
			// never read, whereas Unity projects a perspective camera through its field of view.
			float nx = (p.x - r.x) / Math.Max(1f, r.width) * 2f - 1f;
			float ny = (p.y - r.y) / Math.Max(1f, r.height) * 2f - 1f;
			Vector3 local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Rect r = pixelRect;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float nx = local.x / (orthographicSize * aspect);
			float ny = local.y / orthographicSize;
			return new Vector3(r.x + (nx + 1f) / 2f * r.width, r.y + (ny + 1f) / 2f * r.height, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
		public Vector3 WorldToViewportPoint(Vector3 p) { return ScreenToViewportPoint(WorldToScreenPoint(p)); }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(ViewportToScreenPoint(p)); }

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
		}

		public void Render() { }
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// A new shader is returned for any name, so the result is never null, whereas Unity
			// returns null when no shader has that name.
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Texture : Object
	{
		internal int mWidth = 2;
		internal int mHeight = 2;

		public virtual int width { get { return mWidth; } set { mWidth = value; } }
		public virtual int height { get { return mHeight; } set { mHeight = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] mPixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			mWidth = width;
			mHeight = height;
			this.format = format;
			mPixels = new Color[width * height];
		}

		public static Texture2D whiteTexture
		{
			get
			{
				Texture2D t = new Texture2D(4, 4);
				for (int i = 0; i < t.mPixels.Length; i++) t.mPixels[i] = Color.white;
				return t;
			}
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, mWidth - 1);
			y = Mathf.Clamp(y, 0, mHeight - 1);
			return mPixels[y * mWidth + x];
		}

		public void SetPixel(int x, int y, Color c)
		{
			if (x < 0 || y < 0 || x >= mWidth || y >= mHeight) return;
			mPixels[y * mWidth + x] = c;
		}

		public Color[] GetPixels() { return (Color[])mPixels.Clone(); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, mWidth, mHeight, colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		public Color32[] GetPixels32()
		{
			Color32[] r = new Color32[mPixels.Length];
			for (int i = 0; i < r.Length; i++) r[i] = mPixels[i];
			return r;
		}

		public void SetPixels32(Color32[] colors)
		{
			for (int i = 0; i < colors.Length && i < mPixels.Length; i++) mPixels[i] = colors[i];
		}

		internal override Object CopyAsset()
		{
			Texture2D t = (Texture2D)ShallowCopy();
			t.mPixels = (Color[])mPixels.Clone();
			return t;
		}

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height)
		{
			mWidth = width;
			mHeight = height;
			mPixels = new Color[width * height];
			return true;
		}

		// Images are not decoded; the texture keeps its size.
		public bool LoadImage(byte[] data) { return true; }

		/// <summary>
		/// Nothing is copied into the pixels here, whereas Unity reads them from the active render
		/// target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		/// <summary>
		/// The result is always an empty array, whereas Unity returns the texture encoded as PNG
		/// bytes.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	public class Material : Object
	{
		Dictionary<string, object> mProps = new Dictionary<string, object>();

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			mProps = new Dictionary<string, object>(source.mProps);
		}

		internal override Object CopyAsset() { return new Material(this); }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { mProps["_MainTex_Offset"] = value; } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { mProps["_MainTex_Scale"] = value; } }

		T Get<T>(string n, T def) { object v; return mProps.TryGetValue(n, out v) && v is T t ? t : def; }

		public bool HasProperty(string n) { return mProps.ContainsKey(n); }
		public void SetTexture(string n, Texture t) { mProps[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetColor(string n, Color c) { mProps[n] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetFloat(string n, float f) { mProps[n] = f; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetInt(string n, int i) { mProps[n] = (float)i; }
		public int GetInt(string n) { return (int)Get(n, 0f); }
		public void SetVector(string n, Vector4 v) { mProps[n] = v; }
		public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Renderer : Component
	{
		Material[] mMaterials = new Material[0];
		bool mMaterialsCopied;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
			set { mMaterials = new Material[] { value }; mMaterialsCopied = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mMaterials.Clone(); }
			set { mMaterials = (Material[])value.Clone(); mMaterialsCopied = false; }
		}

		// The first use gives this renderer its own copies, as Unity does.
		public Material material
		{
			get
			{
				if (mMaterials.Length == 0) { mMaterials = new Material[] { new Material((Shader)null) }; mMaterialsCopied = true; }
				OwnCopies();
				return mMaterials[0];
			}
			set { mMaterials = new Material[] { value }; mMaterialsCopied = true; }
		}

		public Material[] materials
		{
			get { OwnCopies(); return (Material[])mMaterials.Clone(); }
			set { mMaterials = (Material[])value.Clone(); mMaterialsCopied = true; }
		}

		internal override void OnCloned() { mMaterials = (Material[])mMaterials.Clone(); }

		void OwnCopies()
		{
			if (mMaterialsCopied) return;
			for (int i = 0; i < mMaterials.Length; i++)
			{
				if (mMaterials[i] != null) mMaterials[i] = new Material(mMaterials[i]) { name = mMaterials[i].name + " (Instance)" };
			}
			mMaterialsCopied = true;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public struct Ray
	{
		Vector3 mOrigin;
		Vector3 mDirection;

		public Ray(Vector3 origin, Vector3 direction) { mOrigin = origin; mDirection = direction.normalized; }

		public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }
		public Vector3 GetPoint(float distance) { return mOrigin + mDirection * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		// Nothing is simulated: there is nothing to hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// Tests the ray against the collider's box in world space (rotation ignored).
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Vector3 c, s;
			LocalBox(out c, out s);
			Vector3 scale = transform.lossyScale;
			Vector3 center = transform.TransformPoint(c);
			Vector3 half = new Vector3(Math.Abs(s.x * scale.x) / 2f, Math.Abs(s.y * scale.y) / 2f, Math.Abs(s.z * scale.z) / 2f);
			// tmin starts at 0, so a ray whose origin is inside the box hits at distance 0,
			// whereas in Unity a ray does not detect a collider that contains its origin.
			float tmin = 0f, tmax = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = center[i] - half[i], hi = center[i] + half[i];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			hitInfo.distance = tmin;
			hitInfo.point = ray.GetPoint(tmin);
			hitInfo.collider = this;
			return true;
		}

		internal virtual void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.one;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			s = size;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			// A sphere is tested as the cube around it, so a ray that passes near a corner of that
			// cube hits here where Unity's sphere would be missed.
			s = Vector3.one * radius * 2f;
		}
	}

	public class Collision
	{
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class ParticleSystem : Component
	{
		bool mPlaying;
		bool mPaused;

		public bool isPlaying { get { return mPlaying && !mPaused; } }
		public bool isPaused { get { return mPaused; } }
		public bool isStopped { get { return !mPlaying; } }
		public int particleCount { get; private set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { mPlaying = true; mPaused = false; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { mPlaying = false; mPaused = false; }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { mPaused = true; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { particleCount = 0; }
		/// <summary>
		/// No particle dies here: particleCount rises only with Emit and falls only on Clear,
		/// whereas Unity's particles expire after their lifetime.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
		public void Simulate(float t) { }
	}
}
