using UnityEngine;
using System.Collections.Generic;
using Tangent.Game;

/// <summary>
/// The track: the chain of platform nodes that the builder lays ahead of the main character and
/// that go back to the pool once far behind it, with the lanes across it.
/// </summary>
public class DynamicPlatform : MonoBehaviour
{
	public static DynamicPlatform Instance;

	public static float widthPerLine = 1f;
	public static int lineCount = 3;

	/// <summary>
	/// How far ahead of the main character the track is built (as far as it sees, where the builder
	/// lays its patterns; the builder counts a milestone as the piece after it is laid), and how far
	/// behind it is dropped.
	/// </summary>
	public float m_buildAhead = ATMainCharacter.sightRange;
	public float m_dumpBehind = 30f;

	public PlatformBuilder m_builder;

	List<PlatformNode> m_nodes = new List<PlatformNode>();
	Vector3 m_startPos;
	bool m_building = false;

	#region Lanes
	public static float minX
	{
		get { return ConvertIndexToX(0); }
	}

	public static float maxX
	{
		get { return ConvertIndexToX(lineCount - 1); }
	}

	/// <summary>
	/// Lane 0 is the leftmost; the middle lane sits at x 0.
	/// </summary>
	public static float ConvertIndexToX(int index)
	{
		return (index - (lineCount - 1) * 0.5f) * widthPerLine;
	}

	public static int ConvertXToIndex(float x)
	{
		return Mathf.Clamp(Mathf.RoundToInt(x / widthPerLine + (lineCount - 1) * 0.5f), 0, lineCount - 1);
	}
	#endregion

	void Awake()
	{
		Instance = this;
		if (m_builder == null)
			m_builder = GetComponentInChildren<PlatformBuilder>();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	#region Nodes
	/// <summary>
	/// Links the new node to the end of the track.
	/// </summary>
	public void Add(PlatformNode node)
	{
		node.Initialize(0, (int)InGameObject.TEAM.Enemy, null);
		node.Link(TheLatest(), m_startPos);
		m_nodes.Add(node);
	}

	public PlatformNode TheLatest()
	{
		return m_nodes.Count == 0 ? null : m_nodes[m_nodes.Count - 1];
	}

	public PlatformNode TheOldest()
	{
		return m_nodes.Count == 0 ? null : m_nodes[0];
	}

	public bool CompareTheOldestPlatformName(string name)
	{
		var node = TheOldest();
		return node != null && node.GetPlatformName() == name;
	}

	/// <summary>
	/// The node under pos, by its z.
	/// </summary>
	public PlatformNode GetNode(Vector3 pos)
	{
		for (int i = 0; i < m_nodes.Count; ++i)
		{
			if (m_nodes[i].Contains(pos))
				return m_nodes[i];
		}
		return null;
	}

	public PlatformNode GetEpisodeLastPlatformNode()
	{
		return m_nodes.Find(n => n.IsLastNode());
	}

	/// <summary>
	/// The track's frame at pos: the centre, right, forward, down, left and up.
	/// </summary>
	public void Convert(Vector3 pos, out Vector3 center, out Vector3 right, out Vector3 forward, out Vector3 down, out Vector3 left, out Vector3 up)
	{
		center = new Vector3(0f, 0f, pos.z);
		forward = Vector3.forward;
		up = Vector3.up;
		var node = GetNode(pos);
		if (node != null)
		{
			Vector3 g;
			node.GetTransformedPositionAndTangent(pos, out center, out forward, out up, out g);
			forward.Normalize();
			up.Normalize();
		}
		right = Vector3.Cross(up, forward);
		left = -right;
		down = -up;
	}

	/// <summary>
	/// True behind the part of the track that is kept.
	/// </summary>
	public bool IsInDumpZone(Vector3 pos)
	{
		return pos.z < DumpZ();
	}

	float DumpZ()
	{
		var manager = InGameManager.Instance as TomInGameManager;
		var runner = manager == null ? null : manager.GetMainCharacter();
		return (runner == null ? m_startPos.z : runner.GetPosition().z) - m_dumpBehind;
	}
	#endregion

	#region Building
	/// <summary>
	/// Clears the track and the builder's plan for a new run.
	/// </summary>
	public void InitPlatformData()
	{
		Clear();
		m_builder.ClearQueueData();
	}

	/// <summary>
	/// Builds the track anew from pos, with the builder's patterns from center on.
	/// </summary>
	public void Restart(Vector3 pos, Vector3 center)
	{
		Clear();
		m_startPos = pos;
		m_building = true;
		Build();
		m_builder.Setup(center);
	}

	/// <summary>
	/// Leaving the normal track: its pieces that pos has not run to their end come again when it
	/// restarts, first and in their order.
	/// </summary>
	public void RequeueUnrunPlatforms(Vector3 pos)
	{
		m_builder.RequeuePlatforms(m_nodes.FindAll(n => n.GetMax().z > pos.z).ConvertAll(n => n.GetPlatformName()));
	}

	/// <summary>
	/// A mode change: the track of the new mode starts at pos.
	/// </summary>
	public void ReplacePlatformByModeChange(Vector3 pos)
	{
		Clear();
		m_startPos = pos;
		m_building = true;
		Build();
	}

	public void SetMode(ATBattleManager.MODE mode)
	{
		m_builder.SetMode(mode);
	}

	void Clear()
	{
		for (int i = 0; i < m_nodes.Count; ++i)
		{
			if (m_nodes[i] != null)
				m_nodes[i].Despawn();
		}
		m_nodes.Clear();
	}

	void Build()
	{
		var manager = InGameManager.Instance as TomInGameManager;
		var runner = manager == null ? null : manager.GetMainCharacter();
		float aheadZ = (runner == null ? m_startPos.z : runner.GetPosition().z) + m_buildAhead;
		while (TheLatest() == null || TheLatest().GetMax().z < aheadZ)
		{
			var latest = TheLatest();
			var node = m_builder.NewPlatform(latest == null ? m_startPos : latest.GetMax());
			if (node == null || node.GetLength() <= 0f)
				break;
		}
	}

	void Update()
	{
		if (!m_building)
			return;
		Build();
		float dumpZ = DumpZ();
		while (m_nodes.Count > 1 && m_nodes[0].GetMax().z < dumpZ)
		{
			m_nodes[0].Despawn();
			m_nodes.RemoveAt(0);
		}
	}
	#endregion

	#region Run
	public float GetPortalDistance()
	{
		return m_builder.GetPortalDistance();
	}

	public List<float> GetPortalPosition()
	{
		return m_builder.GetPortalPosition();
	}

	public List<PlatformBuilder.MapChangeInfo> GetChangeMapData()
	{
		return m_builder.GetChangeMapData();
	}

	public float GetDayAndNightDistance()
	{
		return m_builder.GetDayAndNightDistance();
	}

	public bool CheckNextDayAndNight()
	{
		return m_builder.CheckNextDayAndNight();
	}

	public float GetGoalDistance()
	{
		return m_builder.GetGoalDistance();
	}

	/// <summary>
	/// Blows away, from pos, the objects within the radius that can be blown.
	/// </summary>
	public void Blowup(Vector3 pos, float force, float radius)
	{
		var items = TomInGameObject.m_items.ToArray();
		for (int i = 0; i < items.Length; ++i)
		{
			var o = items[i];
			if (o != null && o.IsActiveObject && o.CanBeBlown() && Vector3.Distance(o.GetPosition(), pos) <= radius)
				o.AddForceAtPosition(force, pos);
		}
	}
	#endregion
}
