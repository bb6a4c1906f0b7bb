/*
 * `InGameSkill` tracks a skill's cooldown and active window and shows cooldown progress on a UI
 * bar. `SkillManager` forwards a use request to the first `InGameSkill` below it, passing the
 * runner it cached in `Start`. A use time of 0 means the skill is not running. The cooldown is
 * refilled when the active window ends, so it counts from expiry rather than from use.
 */
using UnityEngine;

public class InGameSkill : MonoBehaviour {

    TomRunnerController m_runner;

    public UnityEngine.UI.Image m_bar;

    /// <summary>
    /// 스킬 쿨타임(초)
    /// </summary>
    float m_cooltime = 20;
    /// <summary>
    /// 남은 쿨타임(초)
    /// </summary>
    float m_remainingCooltime;

    /// <summary>
    /// 스킬 효과 지속 시간(초)
    /// </summary>
    float m_activeDuration = 5;

    /// <summary>
    /// 스킬 사용 시각(초)
    /// </summary>
    float m_skillUseTime;

    /// <summary>
    /// Requires a recorded use time; true only before the duration has passed.
    /// </summary>
    public bool isActive
    {
        get
        {
            return m_skillUseTime != 0 && Time.time < m_skillUseTime + m_activeDuration;
        }
    }

    void Start () {
	}
	
	void Update () {

        // Counts down every frame without a floor; `CanUse` only checks for zero or below.
        m_remainingCooltime -= Time.deltaTime;

        // Fires once per use: clearing the use time stops the next frame from expiring again.
        if (m_skillUseTime != 0 && Time.time > m_skillUseTime + m_activeDuration)
        {
            OnExpire();
            m_skillUseTime = 0;
        }

        // For example, 5 of 20 seconds remaining gives a fill of 0.75; the clamp keeps negative
        // remainders at a full bar.
        float gauge = 1 - (m_remainingCooltime / m_cooltime);
        if (m_bar != null)
            m_bar.fillAmount = Mathf.Clamp01(gauge);
	}

    /// <summary>
    /// Does not check `CanUse` or touch the cooldown, so callers must check first. The use time is
    /// recorded even when `owner` is not a runner.
    /// </summary>
    public void Use(Object owner)
    {
        m_runner = owner as TomRunnerController;

        if (m_runner)
        {
            m_runner.PlayAnimation("run", 0.2f, float.NegativeInfinity, -1);
            ShowEffect();
            m_runner.UseSkill();
        }
        m_skillUseTime = Time.time;
    }

    public bool CanUse()
    {
        return m_remainingCooltime <= 0;
    }

    /// <summary>
    /// Relies on the runner stored by the last `Use`. Refilling the cooldown here means, for
    /// example, that a use at 100 s expires at 105 s and is usable again at 125 s.
    /// </summary>
    public void OnExpire()
    {
        m_runner.PlayAnimation("run", 0.2f, float.NegativeInfinity, -1);
        ShowEffect();
        Reset();
    }

    void ShowEffect()
    {
        m_runner.AddExplosionEffect();
    }

    public void Init()
    {
        Reset();
    }

    void Reset()
    {
        m_remainingCooltime = m_cooltime;
    }
}

public class SkillManager : MonoBehaviour {

    TomRunnerController m_character;

    void Start () {
        m_character = GetComponent<TomRunnerController>();
	}
	
	void Update () {
	
	}

    /// <summary>
    /// Finds the skill at use time, so a skill object added after `Start` is still found.
    /// </summary>
    public void Use()
    {
        var skill = gameObject.GetComponentInChildren<InGameSkill>();
        if (skill != null)
            skill.Use(m_character);
    }
}
