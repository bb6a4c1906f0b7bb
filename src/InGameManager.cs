using UnityEngine;

/// <summary>
/// The run's state: it starts, plays, pauses and ends the game, and times the run.
/// </summary>
public class InGameManager : MonoBehaviour
{
	public enum STATE
	{
		NONE,
		START_INGAME,
		INGAME_PLAYING,
		END_INGAME,
	}

	public static InGameManager Instance;

	protected STATE m_state = STATE.NONE;
	float m_playStartTime;
	float m_elapsedTime;

	public bool isPlaying
	{
		get { return m_state == STATE.INGAME_PLAYING; }
	}

	protected virtual void Awake()
	{
		Instance = this;
	}

	protected virtual void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public STATE GetState()
	{
		return m_state;
	}

	protected void SetState(STATE state)
	{
		if (state == STATE.INGAME_PLAYING && m_state != STATE.INGAME_PLAYING)
			m_playStartTime = Time.time;
		else if (state != STATE.INGAME_PLAYING && m_state == STATE.INGAME_PLAYING)
			m_elapsedTime += Time.time - m_playStartTime;
		m_state = state;
	}

	/// <summary>
	/// Seconds played in this run, pauses left out.
	/// </summary>
	public float GetElapsedInGameTime()
	{
		return m_elapsedTime + (isPlaying ? Time.time - m_playStartTime : 0f);
	}

	public virtual void StartGame()
	{
		m_elapsedTime = 0f;
		SetState(STATE.START_INGAME);
	}

	public virtual void EndGame()
	{
		SetState(STATE.END_INGAME);
	}
}
