using UnityEngine;
using Tangent.Game;

/// <summary>
/// Keeps the owner's "Shadow" child, if it has one, on the ground under it, sized by the radius and
/// smaller as the owner rises.
/// </summary>
public class ShadowCaster : IGOAction
{
	float m_radius;
	Transform m_shadow;

	public ShadowCaster(float radius)
	{
		m_radius = radius;
	}

	protected override void OnInit()
	{
		m_shadow = Radical.FindChildIncludingDeactivated(GetOwner().transform, "Shadow");
	}

	protected override void OnUpdate()
	{
		if (m_shadow == null)
			return;
		var pos = GetOwner().GetPosition();
		m_shadow.position = new Vector3(pos.x, 0f, pos.z);
		m_shadow.localScale = Vector3.one * m_radius * 2f / (1f + Mathf.Max(0f, pos.y));
	}
}
