// Stands in for the Unity engine: renderers, meshes and particles, kept as plain data; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A renderer: its materials. Reading material gives the renderer its own copy of the shared
	/// one, as in the engine; a renderer with none has a blank placeholder.
	/// </summary>
	public class Renderer : Component
	{
		Material[] m_shared;
		bool m_instanced;

		public Material[] sharedMaterials
		{
			get
			{
				if (m_shared == null)
					m_shared = new[] { new Material { name = "Default-Material" } };
				return (Material[])m_shared.Clone();
			}
			set
			{
				m_shared = (Material[])value.Clone();
				m_instanced = false;
			}
		}

		public Material sharedMaterial
		{
			get { Material[] m = sharedMaterials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		public Material[] materials
		{
			get
			{
				if (!m_instanced)
				{
					Material[] copies = sharedMaterials;
					for (int i = 0; i < copies.Length; i++)
						if (copies[i] != null)
							copies[i] = new Material(copies[i]) { name = copies[i].name + " (Instance)" };
					m_shared = copies;
					m_instanced = true;
				}
				return (Material[])m_shared.Clone();
			}
			set { sharedMaterials = value; m_instanced = true; }
		}

		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { materials = new[] { value }; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }

		public void BakeMesh(Mesh mesh)
		{
			if (sharedMesh != null)
				mesh.vertices = sharedMesh.vertices;
		}
	}

	/// <summary>
	/// A mesh: its vertices only.
	/// </summary>
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int vertexCount { get { return vertices.Length; } }

		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0)
					return new Bounds();
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices)
					b.Encapsulate(v);
				return b;
			}
		}

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
		{
			List<Vector3> all = new List<Vector3>();
			foreach (CombineInstance c in combine)
				if (c.mesh != null)
					foreach (Vector3 v in c.mesh.vertices)
						all.Add(c.transform.MultiplyPoint3x4(v));
			vertices = all.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
					sharedMesh = new Mesh { name = name };
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot)
		{
		}
	}

	/// <summary>
	/// A particle effect: it only knows for how long it would play.
	/// </summary>
	public class ParticleSystem : Component
	{
		public float duration { get; set; } = 1f;

		public void Play() { Play(true); }
		public void Play(bool withChildren) { }
	}

	public struct GradientColorKey
	{
		public Color color;

		public GradientColorKey(Color col, float time)
		{
			color = col;
		}
	}

	public struct GradientAlphaKey
	{
		public GradientAlphaKey(float alpha, float time)
		{
		}
	}

	/// <summary>
	/// Color keys over 0..1.
	/// </summary>
	public class Gradient
	{
		public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3,
	}

	/// <summary>
	/// The scene's fog: plain data.
	/// </summary>
	public static class RenderSettings
	{
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; } = Color.grey;
	}
}
