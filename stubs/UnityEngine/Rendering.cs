// Stands in for the Unity engine: renderers, meshes, particles and lights, kept as plain data; nothing is drawn.
using System;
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

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool receiveShadows { get; set; } = true;
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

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

	public class LineRenderer : Renderer
	{
		public int positionCount { get; set; }
	}

	/// <summary>
	/// A mesh: its vertices only.
	/// </summary>
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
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

		public void RecalculateBounds()
		{
		}

		public void RecalculateNormals()
		{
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

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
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
	/// A particle effect: it only knows whether it plays, and for how long it would.
	/// </summary>
	public class ParticleSystem : Component
	{
		float m_started = -1f;

		public float duration { get; set; } = 1f;
		public bool loop { get; set; }
		public float startDelay { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { return m_started >= 0f && (loop || Time.time - m_started < duration); } }
		public bool isStopped { get { return !isPlaying; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_started = Time.time; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_started = -1f; }
		public void Pause() { }
		public void Clear() { }
		public void Simulate(float t) { }
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	/// <summary>
	/// Color keys over 0..1; Evaluate blends the two keys around the time.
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

		public Color Evaluate(float time)
		{
			GradientColorKey[] k = colorKeys;
			if (k.Length == 0)
				return Color.white;
			if (time <= k[0].time)
				return k[0].color;
			for (int i = 1; i < k.Length; i++)
				if (time <= k[i].time)
					return Color.Lerp(k[i - 1].color, k[i].color, (time - k[i - 1].time) / (k[i].time - k[i - 1].time));
			return k[k.Length - 1].color;
		}
	}

	public enum LightType
	{
		Spot,
		Directional,
		Point,
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Directional;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3,
	}

	/// <summary>
	/// The scene's fog and ambient light: plain data.
	/// </summary>
	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientLight { get; set; } = Color.gray;
		public static Material skybox { get; set; }
	}
}
