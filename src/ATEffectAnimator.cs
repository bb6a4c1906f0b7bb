/*
 * Drives the run's screen feedback from static calls. Three texts each appear and then switch
 * themselves off after two seconds, four effect objects are switched on or off, and a music change
 * waits half a second before it plays. Every static entry point goes through the one Instance set
 * in Awake, and does nothing while no animator exists. The timers run as coroutines on this
 * component, so they stop with it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ElsarixFramework;

/// <summary>
/// The run's screen effects: the centre, day-and-night and inverse texts, each shown for a while,
/// the weather overlays and the radial blur, and the change of background music.
/// </summary>
public class ATEffectAnimator : MonoBehaviour
{
	/// <summary>
	/// Cleared in OnDestroy only while it still points to this animator, so destroying an older
	/// copy after a newer one has registered leaves the newer one in place.
	/// </summary>
	public static ATEffectAnimator Instance;

	const float textDuration = 2f;
	const float bgmChangeDelay = 0.5f;

	public Text m_text;
	public Text m_textDayAndNight;
	public Text m_textInverse;
	public GameObject m_frost;
	public GameObject m_fire;
	public GameObject m_desert;
	public GameObject m_radialBlur;

	/// <summary>
	/// The pending music change, or null when none is waiting; ChangeBGM, CancelChangeBGM and
	/// PlayBGMLater keep it in step.
	/// </summary>
	Coroutine m_bgmChange;

	void Awake()
	{
		Instance = this;
		Stage.BindView(this, go => { }, null);
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	#region Texts
	/// <summary>
	/// Each call starts its own Hide timer and never stops an earlier one. A text shown at 0 s and
	/// again at 1.5 s therefore goes off at 2 s, when the first timer ends.
	/// </summary>
	void Show(Text text, string message)
	{
		if (text == null)
			return;
		if (message != null)
			text.text = message;
		text.gameObject.SetActive(true);
		StartCoroutine(Hide(text));
	}

	IEnumerator Hide(Text text)
	{
		yield return new WaitForSeconds(textDuration);
		text.gameObject.SetActive(false);
	}

	public static void SetText(string message)
	{
		if (Instance != null)
			Instance.Show(Instance.m_text, message);
	}

	public static void SetTextDayAndNight(Color color)
	{
		if (Instance != null && Instance.m_textDayAndNight != null)
			Instance.m_textDayAndNight.color = color;
	}

	public static void ShowTextDayAndNight(string message)
	{
		if (Instance != null)
			Instance.Show(Instance.m_textDayAndNight, message);
	}

	/// <summary>
	/// Shows the inverse text; a null message keeps the text that it has.
	/// </summary>
	public static void ShowTextInverse(string message)
	{
		if (Instance != null)
			Instance.Show(Instance.m_textInverse, message);
	}

	public void HideText()
	{
		SetActive(m_text, false);
	}

	public void HideTextDayAndNight()
	{
		SetActive(m_textDayAndNight, false);
	}

	public void HideInverse()
	{
		SetActive(m_textInverse, false);
	}

	static void SetActive(Component c, bool on)
	{
		if (c != null)
			c.gameObject.SetActive(on);
	}
	#endregion

	#region Effects
	/// <summary>
	/// Effects stay as last set; nothing here turns them off on a timer.
	/// </summary>
	static void SetEffect(GameObject effect, bool on)
	{
		if (effect != null)
			effect.SetActive(on);
	}

	public static void Frosteffect(bool on, float duration)
	{
		if (Instance != null)
			SetEffect(Instance.m_frost, on);
	}

	public static void Fireeffect(bool on, float duration)
	{
		if (Instance != null)
			SetEffect(Instance.m_fire, on);
	}

	public static void Deserteffect(bool on, float duration)
	{
		if (Instance != null)
			SetEffect(Instance.m_desert, on);
	}

	public static void RadialBlur(bool on)
	{
		if (Instance != null)
			SetEffect(Instance.m_radialBlur, on);
	}
	#endregion

	#region BGM
	/// <summary>
	/// The music changes to the named one a moment later, unless cancelled before.
	/// </summary>
	public static void ChangeBGM(string name)
	{
		if (Instance == null || string.IsNullOrEmpty(name))
			return;
		// Stopping any pending change first means two calls 0.2 s apart play only the second name,
		// 0.5 s after it.
		CancelChangeBGM();
		Instance.m_bgmChange = Instance.StartCoroutine(Instance.PlayBGMLater(name));
	}

	public static void CancelChangeBGM()
	{
		if (Instance != null && Instance.m_bgmChange != null)
			Instance.StopCoroutine(Instance.m_bgmChange);
		if (Instance != null)
			Instance.m_bgmChange = null;
	}

	IEnumerator PlayBGMLater(string name)
	{
		yield return new WaitForSeconds(bgmChangeDelay);
		// Cleared before playing, so a later CancelChangeBGM does not try to stop a coroutine that
		// has already finished.
		m_bgmChange = null;
		SoundMgr.PlayBGM(name);
	}
	#endregion
}
