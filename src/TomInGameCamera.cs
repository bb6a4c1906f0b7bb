using UnityEngine;
using Tangent.Game;

/// <summary>
/// The in-game camera: it follows its target from the current view's offset, blends between
/// views, can take the pose of another transform for a cut, and shakes.
/// </summary>
public class TomInGameCamera : MonoBehaviour
{
	public enum VIEW
	{
		DEFAULT,
		TOPDOWN,
	}

	public static TomInGameCamera Instance;

	/// <summary>
	/// In battle the camera follows only this share of the target's sideways moves.
	/// </summary>
	public static float m_battleCameraFollowingFactor = 0.5f;

	public Camera m_camera;
	public bool isInverse = false;
	public bool isSepia = false;

	public Vector3 m_defaultOffset = new Vector3(0f, 3f, -6f);
	public Vector3 m_topDownOffset = new Vector3(0f, 12f, -4f);

	InGameObject m_target;
	ATBattleManager.MODE m_mode = ATBattleManager.MODE.NORMAL;

	Vector3 m_offset;
	Vector3 m_fromOffset;
	Vector3 m_toOffset;
	float m_blendStart;
	float m_blendDuration;

	Transform m_override;
	bool m_overrideBlend;
	float m_overrideWeight;
	float m_overrideFrom;
	float m_overrideTo;
	float m_overrideStart;
	float m_overrideDuration;

	float m_shakeEnd = -1f;
	Vector3 m_shakeAmount;

	void Awake()
	{
		Instance = this;
		if (m_camera == null)
			m_camera = GetComponentInChildren<Camera>();
		m_offset = m_fromOffset = m_toOffset = m_defaultOffset;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	#region Target
	public void SetTarget(InGameObject target)
	{
		m_target = target;
	}

	public InGameObject GetTarget()
	{
		return m_target;
	}

	public void SetMode(ATBattleManager.MODE mode)
	{
		m_mode = mode;
		SetDefaultView(0.5f);
	}
	#endregion

	#region Views
	void BlendTo(Vector3 offset, float duration)
	{
		m_fromOffset = m_offset;
		m_toOffset = offset;
		m_blendStart = Time.time;
		m_blendDuration = duration;
	}

	public void SetView(VIEW view, float duration)
	{
		BlendTo(view == VIEW.TOPDOWN ? m_topDownOffset : m_defaultOffset, duration);
	}

	public void SetDefaultView(float duration)
	{
		SetView(VIEW.DEFAULT, duration);
	}

	public void SetCustomView(Vector3 offset, float duration)
	{
		BlendTo(offset, duration);
	}

	/// <summary>
	/// The default view's direction, from the given distance.
	/// </summary>
	public void SetCustomView(float distance, float duration)
	{
		BlendTo(m_defaultOffset.normalized * distance, duration);
	}

	/// <summary>
	/// The camera takes the pose of the given transform, at once or blending over the duration.
	/// </summary>
	public void SetCameraTransformOverride(Transform pose, bool blend, float duration, bool keep = true)
	{
		if (pose == null)
			return;
		m_override = pose;
		m_overrideBlend = blend && duration > 0f;
		StartOverrideBlend(1f, m_overrideBlend ? duration : 0f);
	}

	public void RestoreCameraTransformOverride(float duration)
	{
		StartOverrideBlend(0f, duration);
	}

	void StartOverrideBlend(float to, float duration)
	{
		m_overrideFrom = m_overrideWeight;
		m_overrideTo = to;
		m_overrideStart = Time.time;
		m_overrideDuration = duration;
	}

	public void SepiaTone(bool on)
	{
		isSepia = on;
	}

	public void ResetPrizmoCamera()
	{
		isInverse = false;
		m_override = null;
		m_overrideWeight = 0f;
		SetDefaultView(0f);
	}

	public void Shake(float duration, Vector3 amount)
	{
		m_shakeEnd = Time.time + duration;
		m_shakeAmount = amount;
	}
	#endregion

	static float Progress(float start, float duration)
	{
		return duration > 0f ? Mathf.Clamp01((Time.time - start) / duration) : 1f;
	}

	void LateUpdate()
	{
		m_offset = Vector3.Lerp(m_fromOffset, m_toOffset, Progress(m_blendStart, m_blendDuration));
		m_overrideWeight = Mathf.Lerp(m_overrideFrom, m_overrideTo, Progress(m_overrideStart, m_overrideDuration));

		Vector3 pos = transform.position;
		Quaternion rot = transform.rotation;
		if (m_target != null)
		{
			var targetPos = m_target.GetPosition();
			if (m_mode == ATBattleManager.MODE.BATTLE || m_mode == ATBattleManager.MODE.BOSS)
				targetPos.x *= m_battleCameraFollowingFactor;
			var offset = isInverse ? new Vector3(-m_offset.x, m_offset.y, m_offset.z) : m_offset;
			pos = targetPos + offset;
			rot = Quaternion.LookRotation(targetPos + Vector3.up - pos, Vector3.up);
		}

		if (m_override != null && m_overrideWeight > 0f)
		{
			pos = Vector3.Lerp(pos, m_override.position, m_overrideWeight);
			rot = Quaternion.Slerp(rot, m_override.rotation, m_overrideWeight);
		}
		else if (m_overrideTo == 0f)
			m_override = null;

		if (Time.time < m_shakeEnd)
			pos += Vector3.Scale(Random.insideUnitSphere, m_shakeAmount);

		transform.position = pos;
		transform.rotation = rot;
	}
}
