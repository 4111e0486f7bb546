// Stand-in for Unity's engine: meshes, materials, textures, renderers, cameras and render settings.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Every name gives a new Shader here, while Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; shader = source.shader; textures = new Dictionary<string, Texture>(source.textures); }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		internal override Object CloneAsset() { return new Material(this); }
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public int vertexCount { get { return vertices.Length; } }
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; bounds = new Bounds(); }
		public void RecalculateBounds()
		{
			bounds = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in vertices) bounds.Encapsulate(v);
		}
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		/// <summary>
		/// mergeSubMeshes is ignored, since this stub keeps one triangle list per mesh, while Unity
		/// keeps each instance as its own submesh when it is false.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> u = new List<Vector2>();
			List<int> t = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int start = v.Count;
				foreach (Vector3 p in ci.mesh.vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint(p) : p);
				foreach (Vector3 p in ci.mesh.normals) n.Add(useMatrices ? ci.transform.MultiplyVector(p).normalized : p);
				u.AddRange(ci.mesh.uv);
				foreach (int i in ci.mesh.triangles) t.Add(start + i);
			}
			vertices = v.ToArray(); normals = n.ToArray(); uv = u.ToArray(); triangles = t.ToArray();
			RecalculateBounds();
		}
		internal override Object CloneAsset()
		{
			Mesh m = (Mesh)base.CloneAsset();
			m.vertices = (Vector3[])vertices.Clone(); m.normals = (Vector3[])normals.Clone();
			m.uv = (Vector2[])uv.Clone(); m.triangles = (int[])triangles.Clone();
			return m;
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool ownCopy;
		public Mesh sharedMesh { get { return shared; } set { shared = value; ownCopy = false; } }
		public Mesh mesh
		{
			get
			{
				if (!ownCopy && shared != null)
				{
					string n = shared.name;
					shared = (Mesh)shared.CloneAsset();
					shared.name = n + " Instance";
					ownCopy = true;
				}
				return shared;
			}
			set { shared = value; ownCopy = value != null; }
		}
	}

	public class Renderer : Component
	{
		Material shared;
		bool ownCopy;
		public bool enabled { get; set; }
		public Renderer() { enabled = true; }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get { return shared; } set { shared = value; ownCopy = false; } }
		public Material material
		{
			get
			{
				if (shared == null) shared = new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" };
				if (!ownCopy)
				{
					string n = shared.name;
					shared = new Material(shared) { name = n + " (Instance)" };
					ownCopy = true;
				}
				return shared;
			}
			set { shared = value; ownCopy = value != null; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f;
		public bool orthographic;
		// Half the view's height at distance z, in world units.
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float h = HalfHeight(l.z), w = h * Screen.width / Screen.height;
			return new Vector3(0.5f + l.x / (2f * w), 0.5f + l.y / (2f * h), l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z), w = h * Screen.width / Screen.height;
			return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2f * w, (v.y - 0.5f) * 2f * h, v.z));
		}
	}

	public static class RenderSettings
	{
		public static Color fogColor = Color.gray;
	}
}
