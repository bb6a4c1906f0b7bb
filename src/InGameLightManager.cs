/*
 * Keeps the run's ambient, point-light and sky colours and its fog start, each blending from its
 * current value toward a target. SetColor and SetFog record the starting value, the target,
 * Time.time and a duration; Blend then sets the current values from the elapsed fraction, and
 * Update calls Blend every frame. The static Instance points at the last object to run Awake.
 */
using UnityEngine;

/// <summary>
/// The run's lighting: the ambient, point-light and sky colours blended over a duration, the fog
/// distance, and the point light above the runner. Nothing is rendered; the values are kept.
/// </summary>
public class InGameLightManager : MonoBehaviour
{
	/// <summary>
	/// Cleared in OnDestroy only while it still points at this object, so destroying an older copy
	/// does not clear a newer one.
	/// </summary>
	public static InGameLightManager Instance;

	public const float cameraFogStart = 60f;
	const float normalNightLightIntensity = 0.6f;

	public bool Light = true;
	public bool FogEnabled = true;
	public float FogStart = cameraFogStart;
	public Vector3 LightPosition = Vector3.up * 5f;
	public float LightRange = 100f;
	public float LightIntensity = 0.5f;

	/// <summary>
	/// Index 0 is ambient, 1 is point light and 2 is sky, in the order SetColor fills them.
	/// </summary>
	Color[] m_colors = { Color.white, Color.white, Color.white };
	Color[] m_fromColors = { Color.white, Color.white, Color.white };
	Color[] m_toColors = { Color.white, Color.white, Color.white };
	float m_colorStart;
	float m_colorDuration;
	float m_fromFog = cameraFogStart;
	float m_toFog = cameraFogStart;
	float m_fogStart;
	float m_fogDuration;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// Back to plain white light without fog, as outside the run.
	/// </summary>
	public static void LightReset()
	{
		if (Instance == null)
			return;
		// A zero duration makes the following Blend call land on white and the default fog at
		// once.
		Instance.SetColor(Color.white, Color.white, Color.white, 0f);
		Instance.SetFog(cameraFogStart, 0f);
		Instance.Fog(false);
	}

	public void SetColor(Color ambient, Color pointLight, Color skybox, float duration)
	{
		// Starts from the colours blended so far, so a new blend that interrupts an unfinished one
		// continues without a jump.
		for (int i = 0; i < 3; ++i)
			m_fromColors[i] = m_colors[i];
		m_toColors[0] = ambient;
		m_toColors[1] = pointLight;
		m_toColors[2] = skybox;
		m_colorStart = Time.time;
		m_colorDuration = duration;
		Blend();
	}

	public Color GetLightColor()
	{
		// The target colour, not the partly blended current one.
		return m_toColors[1];
	}

	public void SetFog(float start, float duration)
	{
		// FogStart holds the value blended so far, so the new blend starts from it.
		m_fromFog = FogStart;
		m_toFog = start;
		m_fogStart = Time.time;
		m_fogDuration = duration;
		Blend();
	}

	public void Fog(bool on)
	{
		FogEnabled = on;
	}

	public void SetLight(Vector3 position, float range, float intensity)
	{
		LightPosition = position;
		LightRange = range;
		LightIntensity = intensity;
	}

	public float GetNormalNightLightIntensity()
	{
		return normalNightLightIntensity;
	}

	void Blend()
	{
		// For example, with a duration of 2 and 1 second gone, t is 0.5, which lands halfway. A
		// duration of 0 or less gives 1, so the target is reached at once.
		float t = m_colorDuration > 0f ? Mathf.Clamp01((Time.time - m_colorStart) / m_colorDuration) : 1f;
		for (int i = 0; i < 3; ++i)
			m_colors[i] = Color.Lerp(m_fromColors[i], m_toColors[i], t);
		float f = m_fogDuration > 0f ? Mathf.Clamp01((Time.time - m_fogStart) / m_fogDuration) : 1f;
		FogStart = Mathf.Lerp(m_fromFog, m_toFog, f);
	}

	void Update()
	{
		Blend();
	}
}
