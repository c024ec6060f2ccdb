// Stands in for Unity 4's rendering types (UnityEngine.Camera, GeometryUtility, Renderer, MeshRenderer,
// SkinnedMeshRenderer, Material, Shader, Texture, Texture2D, Mesh, MeshFilter, Light, TextMesh, Font,
// RenderSettings, FogMode, Terrain, TextAsset, Gizmos): data holders; the camera projection, frustum tests and
// OnBecameVisible/OnBecameInvisible are computed for real, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FogMode { Linear = 1 }

	public class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public float[] layerCullDistances { get; set; } = new float[32];
		internal Shader replacementShaderInternal;

		// the first enabled camera on an active object tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.AllComponentsInternal<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public void SetReplacementShader(Shader shader, string replacementTag) { replacementShaderInternal = shader; }

		float PixelWidth { get { return rect.width * Screen.width; } }
		float PixelHeight { get { return rect.height * Screen.height; } }
		float Aspect { get { return PixelHeight > 0 ? PixelWidth / PixelHeight : 1f; } }
		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		// viewport: (0,0) bottom-left to (1,1) top-right of the camera's rect; z is the depth along forward
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float t = TanHalfFov, z = p.z;
			// Unity's result for a point in the camera plane: no division by zero
			float dz = Mathf.Abs(z) < 1e-7f ? 1e-7f : z;
			return new Vector3((p.x / (dz * t * Aspect) + 1) / 2, (p.y / (dz * t) + 1) / 2, z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float t = TanHalfFov, z = position.z;
			Vector3 p = new Vector3((position.x * 2 - 1) * t * Aspect * z, (position.y * 2 - 1) * t * z, z);
			return transform.position + transform.rotation * p;
		}

		Vector3 ScreenToViewport(Vector3 p)
		{
			return new Vector3((p.x - rect.x * Screen.width) / PixelWidth, (p.y - rect.y * Screen.height) / PixelHeight, p.z);
		}

		// from the point on the near plane, away from the camera
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewport(position);
			v.z = nearClipPlane;
			Vector3 o = ViewportToWorldPoint(v);
			return new Ray(o, o - transform.position);
		}

		// inward normals in Unity's order: left, right, bottom, top, near, far
		internal Plane[] FrustumPlanesInternal()
		{
			Quaternion q = transform.rotation;
			Vector3 o = transform.position, f = q * Vector3.forward;
			float t = TanHalfFov, ta = t * Aspect;
			return new Plane[] {
				new Plane(q * new Vector3(1, 0, ta), o), new Plane(q * new Vector3(-1, 0, ta), o),
				new Plane(q * new Vector3(0, 1, t), o), new Plane(q * new Vector3(0, -1, t), o),
				new Plane(f, o + f * nearClipPlane), new Plane(-f, o + f * farClipPlane) };
		}

		internal override void CopyInternal(Component clone, Dictionary<Object, Object> map)
		{
			base.CopyInternal(clone, map);
			if (layerCullDistances != null) ((Camera)clone).layerCullDistances = (float[])layerCullDistances.Clone();
		}
	}

	public static class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera) { return camera.FrustumPlanesInternal(); }

		// outside when the box's corner farthest along a plane's normal lies behind that plane
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal;
				float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
				if (p.GetDistanceToPoint(c) + r < 0) return false;
			}
			return true;
		}
	}

	public class Material : Object
	{
		internal Dictionary<string, Color> colorsInternal = new Dictionary<string, Color>();
		internal Dictionary<string, Texture> texturesInternal = new Dictionary<string, Texture>();

		public Material(Shader shader) { name = shader != null ? shader.name : "Material"; }
		internal Material() { name = "Default-Material"; }

		// a copy, as Unity's renderer.material makes
		internal Material(Material source)
		{
			name = source.name + " (Instance)";
			colorsInternal = new Dictionary<string, Color>(source.colorsInternal);
			texturesInternal = new Dictionary<string, Texture>(source.texturesInternal);
		}

		// the main colour is the "_Color" property
		public Color color
		{
			get { Color c; return colorsInternal.TryGetValue("_Color", out c) ? c : Color.white; }
			set { colorsInternal["_Color"] = value; }
		}

		public void SetColor(string propertyName, Color color) { colorsInternal[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { }
		public void SetTexture(string propertyName, Texture texture) { texturesInternal[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return texturesInternal.TryGetValue(propertyName, out t) ? t : null; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		Shader(string name) { this.name = name; }

		public static Shader Find(string name)
		{
			Shader s;
			if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader(name);
			return s;
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class Mesh : Object
	{
		public Vector2[] uv { get; set; } = new Vector2[0];
	}

	public class MeshFilter : Component
	{
		Mesh m_mesh;

		// a blank mesh when none was given
		public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh(); return m_mesh; } set { m_mesh = value; } }
	}

	public class Renderer : Component
	{
		Material m_shared, m_instance;
		bool m_visible;

		public bool enabled { get; set; } = true;
		public int lightmapIndex { get; set; } = -1;
		public Vector4 lightmapTilingOffset { get; set; } = new Vector4(1, 1, 0, 0);

		// a blank material stands in for missing art
		public Material sharedMaterial
		{
			get { if (m_shared == null) m_shared = new Material(); return m_shared; }
			set { m_shared = value; m_instance = null; }
		}

		// this renderer's own copy, made on first access
		public Material material
		{
			get { if (m_instance == null) m_shared = m_instance = new Material(sharedMaterial); return m_instance; }
			set { m_shared = m_instance = value; }
		}

		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScaleInternal); } }

		// OnBecameVisible/OnBecameInvisible when the main camera's view of the bounds' centre changes
		internal override void TickInternal(float dt)
		{
			Camera cam = Camera.main;
			bool visible = false;
			if (enabled && cam != null)
			{
				Vector3 v = cam.WorldToViewportPoint(bounds.center);
				visible = v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1 && v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane;
			}
			if (visible == m_visible) return;
			m_visible = visible;
			Engine.SendMessageInternal(gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
		}

		// the copy shares this renderer's material, as Unity's does; its visibility starts anew
		internal override void CopyInternal(Component clone, Dictionary<Object, Object> map)
		{
			base.CopyInternal(clone, map);
			Renderer r = (Renderer)clone;
			r.m_shared = m_instance ?? m_shared;
			r.m_instance = null;
			r.m_visible = false;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public bool updateWhenOffscreen { get; set; }
	}

	public class Light : Behaviour { }

	public class Font : Object { }

	public class TextMesh : Component
	{
		public int fontSize { get; set; }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static FogMode fogMode { get; set; } = FogMode.Linear;
		public static bool fog { get; set; }
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; } = 0f;
		public static float fogEndDistance { get; set; } = 300f;
	}

	public class Terrain : Behaviour
	{
		public float basemapDistance { get; set; } = 1000f;
		public float detailObjectDensity { get; set; } = 1f;
		public float detailObjectDistance { get; set; } = 80f;
		public float heightmapPixelError { get; set; } = 5f;
		public int heightmapMaximumLOD { get; set; }

		public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom) { }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		// host hook: an asset with these contents
		public TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }

		public byte[] bytes { get { return m_bytes; } }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
