// Stands in for the TOD_Sky day-and-night sky component: it keeps the latitude and day colours it is given.
using UnityEngine;

/// <summary>
/// The scene's sky. Instance is the one that is loaded, or null when the scene has none.
/// </summary>
public class TOD_Sky : MonoBehaviour
{
	public static TOD_Sky Instance { get; private set; }

	public TOD_DayParameters Day = new TOD_DayParameters();

	float m_latitude = 0f;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void SetLatitude(float latitude)
	{
		m_latitude = latitude;
	}

	public float GetLatitude()
	{
		return m_latitude;
	}
}
