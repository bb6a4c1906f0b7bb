using UnityEngine;
using UnityEngine.UI;
using ElsarixFramework;

/// <summary>
/// A full-screen fade: once sceneStarting is set it fades to black, calls the callback, fades back
/// in and removes itself.
/// </summary>
public class SceneFadeInOut : MonoBehaviour
{
	public float fadeSpeed = 2f;
	public bool sceneStarting = false;
	public System.Action _callback;

	public Image m_image;

	float m_alpha = 0f;
	bool m_fadingIn = false;

	void Awake()
	{
		Stage.BindView(this, go => { }, null);
	}

	void Update()
	{
		if (!sceneStarting)
			return;

		m_alpha = Mathf.MoveTowards(m_alpha, m_fadingIn ? 0f : 1f, fadeSpeed * Time.deltaTime);
		if (m_image != null)
			m_image.color = new Color(0f, 0f, 0f, m_alpha);

		if (!m_fadingIn && m_alpha >= 1f)
		{
			m_fadingIn = true;
			if (_callback != null)
				_callback();
		}
		else if (m_fadingIn && m_alpha <= 0f)
			Destroy(gameObject);
	}
}
