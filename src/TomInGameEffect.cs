using UnityEngine;

/// <summary>
/// An effect that stays at an offset from the transform that it follows.
/// </summary>
public class TomInGameEffect : MonoBehaviour
{
	Transform m_target;
	Vector3 m_offset;

	public void SetTarget(Transform target, Vector3 offset)
	{
		m_target = target;
		m_offset = offset;
		LateUpdate();
	}

	void LateUpdate()
	{
		if (m_target != null)
			transform.position = m_target.position + m_offset;
	}
}
