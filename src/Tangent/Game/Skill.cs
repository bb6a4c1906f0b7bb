using UnityEngine;

namespace Tangent.Game
{
	/// <summary>
	/// A character's skill. StartSkill begins it; after the start time its active part executes
	/// for the active time (repeating at the set gap); then it ends, and it finishes the end time
	/// later, or by itself when the end time is negative.
	/// </summary>
	public abstract class Skill : IGOAction
	{
		public enum SkillState
		{
			None,
			StartSkill,
			ActiveSkill,
			ActiveSkillEnd,
			EndSkill,
		}

		protected SkillState skillState = SkillState.None;

		float m_startExecuteTime;
		float m_endExecuteTime;
		float m_activeSkillTime;
		float m_range;
		float m_stateTime;

		/// <summary>
		/// The runner that uses the skill.
		/// </summary>
		protected TomRunnerController OwnerCharacter
		{
			get { return GetOwner() as TomRunnerController; }
		}

		public void SetStartExecuteTime(float t)
		{
			m_startExecuteTime = t;
		}

		public void SetEndExecuteTime(float t)
		{
			m_endExecuteTime = t;
		}

		public void SetExecutionActiveSkillTime(float t)
		{
			m_activeSkillTime = t;
		}

		public void SetRange(float r)
		{
			m_range = r;
		}

		public bool IsInSkill()
		{
			return skillState != SkillState.None;
		}

		public virtual void StartSkill()
		{
			skillState = SkillState.StartSkill;
			m_stateTime = TimeManager.time;
		}

		public virtual void EndSkill()
		{
			skillState = SkillState.EndSkill;
			m_stateTime = TimeManager.time;
		}

		public virtual void FinishSkill()
		{
			skillState = SkillState.None;
		}

		protected override void OnUpdate()
		{
			if (skillState == SkillState.StartSkill && TimeManager.time - m_stateTime >= m_startExecuteTime)
			{
				skillState = SkillState.ActiveSkill;
				SetExecutionTime(m_activeSkillTime);
				Execute();
			}
			else if (skillState == SkillState.ActiveSkillEnd && !IsExecuting())
			{
				EndSkill();
			}
			else if (skillState == SkillState.EndSkill && m_endExecuteTime >= 0 && TimeManager.time - m_stateTime >= m_endExecuteTime)
			{
				FinishSkill();
			}
		}

		/// <summary>
		/// Damages, by the main value, every living hostile object within range of the owner.
		/// </summary>
		protected void ApplyNormalDamage()
		{
			var owner = GetOwner();
			var targets = BattleManager.Instance.GetHostileObjects(owner);
			for (int i = 0; i < targets.Count; ++i)
			{
				if (!targets[i].IsDead() && Vector3.Distance(targets[i].GetPosition(), owner.GetPosition()) <= m_range)
					DoDamage(targets[i], GetMainValue());
			}
		}

		/// <summary>
		/// Takes the damage, less the target's defense, from the target's HP.
		/// </summary>
		protected void DoDamage(InGameObject target, float damage)
		{
			if (target == null || target.IsDead())
				return;
			target.AddHP(-Mathf.Max(0f, damage - target.GetDefense()));
		}
	}
}
