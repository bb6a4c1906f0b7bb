using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Tangent.Game
{
	/// <summary>
	/// Anything that takes part in the run: it sits on a team, has hit points, moves through its
	/// locomotion action, plays animations, and goes back to the pool when deleted.
	/// </summary>
	public partial class InGameObject : Actor
	{
		public enum TEAM
		{
			Player,
			Enemy,
		}

		int m_id;
		int m_team;
		protected Parameter m_param;
		float m_hp;
		float m_maxHP;
		float m_speed;
		bool m_deleting = false;
		internal bool m_deleted = false;
		bool m_firstInitialized = false;
		string m_modelName = string.Empty;
		GameObject m_model;
		Color m_color = Color.white;
		Coroutine m_colorRestore;
		Dictionary<string, GameObject> m_effects = new Dictionary<string, GameObject>();

		#region Initialization
		/// <summary>
		/// Called by the battle manager when it hands the object out; a pooled object is initialized
		/// again each time.
		/// </summary>
		public void Initialize(int id, int team, Parameter param)
		{
			m_id = id;
			m_team = team;
			m_param = param ?? new Parameter();
			m_deleting = m_deleted = false;
			m_maxHP = m_hp = m_param.GetHP();
			m_speed = m_param.GetMoveSpeed();

			if (!m_firstInitialized)
			{
				m_firstInitialized = true;
				OnFirstInitialization();
			}
			InitActions();
			OnInitialization();
		}

		protected virtual void OnFirstInitialization()
		{
		}

		protected virtual void OnInitialization()
		{
		}

		protected override void SetupActionsOnce()
		{
			AddToActionPool(new SimpleLocomotion());
		}

		public int GetID()
		{
			return m_id;
		}

		public TEAM GetTeam()
		{
			return (TEAM)m_team;
		}

		public int GetTeamIndex()
		{
			return m_team;
		}

		public Parameter GetParameter()
		{
			return m_param;
		}
		#endregion

		#region Transform
		public virtual Vector3 GetPosition()
		{
			return transform.position;
		}

		public virtual void SetPosition(Vector3 pos, Vector3 dir, Vector3 up)
		{
			transform.position = pos;
			if (dir != Vector3.zero)
				transform.rotation = Quaternion.LookRotation(dir, up);
		}

		public void SetPosition(Vector3 pos)
		{
			SetPosition(pos, GetDirection(), GetUp());
		}

		public virtual Vector3 GetDirection()
		{
			return transform.forward;
		}

		public virtual void SetDirection(Vector3 dir)
		{
			SetPosition(GetPosition(), dir, GetUp());
		}

		public Vector3 GetUp()
		{
			return transform.up;
		}

		public Transform GetTransform()
		{
			return transform;
		}

		public void SetScale(Vector3 scale)
		{
			transform.localScale = scale;
		}

		public void SetRotation(Vector3 eulerAngles)
		{
			transform.rotation = Quaternion.Euler(eulerAngles);
		}

		public virtual Vector3 GetAttackPosition()
		{
			return GetPosition();
		}

		public virtual Vector3 GetCenterPosition()
		{
			return GetPosition();
		}
		#endregion

		#region Movement
		public virtual float GetSpeed()
		{
			return m_speed;
		}

		public void Move(Vector3 target, Vector3 dir, float speed)
		{
			var loco = GetAction<Locomotion>();
			if (loco != null)
				loco.SetTarget(target, dir, speed);
		}

		public void Move(Vector3 target, float speed)
		{
			var loco = GetAction<Locomotion>();
			if (loco != null)
				loco.SetTargetPosAndSpeed(target, speed);
		}

		public void Turn(Vector3 dir)
		{
			var loco = GetAction<Locomotion>();
			if (loco != null)
				loco.SetTargetDir(dir);
		}

		public void SetMovingVector(Vector3 v)
		{
			var loco = GetAction<Locomotion>();
			if (loco != null)
				loco.SetMovingVector(v);
		}

		public virtual void StopMove()
		{
			var loco = GetAction<Locomotion>();
			if (loco != null)
				loco.Stop();
		}

		public virtual void OnMoveCompletion(bool canceled)
		{
		}
		#endregion

		#region Stats
		public float GetAttack()
		{
			return m_param.GetAttack();
		}

		public float GetDefense()
		{
			return m_param.GetDefense();
		}

		public float GetRange()
		{
			return m_param.GetAttackRange();
		}

		public float GetRadius()
		{
			return m_param.GetRadius();
		}

		public int GetLevel()
		{
			return m_param.GetLevel();
		}
		#endregion

		#region HP
		public void InitHP(float hp)
		{
			m_maxHP = m_hp = hp;
		}

		public void SetHP(float hp)
		{
			AddHP(hp - m_hp);
		}

		public float GetHP()
		{
			return m_hp;
		}

		public float GetMaxHP()
		{
			return m_maxHP;
		}

		public void SetMaxHP(float hp)
		{
			m_maxHP = hp;
			m_hp = Mathf.Min(m_hp, m_maxHP);
		}

		public float GetNormalizedHP()
		{
			return m_maxHP > 0 ? m_hp / m_maxHP : 0f;
		}

		public bool IsDead()
		{
			return m_hp <= 0;
		}

		/// <summary>
		/// Changes HP within 0 and the maximum; reaching 0 is the object's death.
		/// </summary>
		public virtual void AddHP(float amount)
		{
			bool wasAlive = !IsDead();
			m_hp = Mathf.Clamp(m_hp + amount, 0f, m_maxHP);
			if (BattleManager.Instance != null)
				BattleManager.Instance.NotifyHPUpdate(this, amount);
			if (wasAlive && IsDead())
			{
				OnDeath();
				if (BattleManager.Instance != null)
					BattleManager.Instance.NotifyDeath(this);
			}
		}

		public virtual void Heal(float amount)
		{
			if (!IsDead())
				AddHP(amount);
		}

		/// <summary>
		/// Takes the attacker's attack less this object's defense.
		/// </summary>
		public virtual void GetDamagedBy(InGameObject attacker)
		{
			ApplyDamage(attacker.GetAttack());
		}

		/// <summary>
		/// Takes an action's main value less this object's defense; the action destroys the
		/// object when this kills it.
		/// </summary>
		public virtual void GetDamagedBy(Action cause)
		{
			if (IsDead())
				return;
			OnGetHit(cause);
			ApplyDamage(cause.GetMainValue());
			if (IsDead())
				OnDestroyedByAction(cause);
		}

		protected void ApplyDamage(float damage)
		{
			if (IsDead())
				return;
			AddHP(-Mathf.Max(0f, damage - GetDefense()));
		}

		protected virtual void OnGetHit(Action cause)
		{
		}

		public void DestroyBy(Action cause)
		{
			OnDestroyedByAction(cause);
		}

		protected virtual void OnDestroyedByAction(Action cause)
		{
			DeleteMe();
		}

		protected virtual void OnDeath()
		{
		}
		#endregion

		#region Deletion
		public bool IsDeleting()
		{
			return m_deleting;
		}

		public void Delete(float delay)
		{
			if (m_deleting)
				return;
			m_deleting = true;
			if (delay <= 0f || !gameObject.activeInHierarchy)
				DeleteNow();
			else
				StartCoroutine(DeleteLater(delay));
		}

		/// <summary>
		/// Deletes the object now, a delayed delete under way included.
		/// </summary>
		public void DeleteMe()
		{
			m_deleting = true;
			DeleteNow();
		}

		IEnumerator DeleteLater(float delay)
		{
			yield return new WaitForSeconds(delay);
			DeleteNow();
		}

		void DeleteNow()
		{
			if (m_deleted)
				return;
			m_deleted = true;
			DestroyActions();
			OnDelete();
			if (BattleManager.Instance != null)
				BattleManager.Instance.Remove(this);
			Pool.Despawn(gameObject);
		}

		protected virtual void OnDelete()
		{
		}
		#endregion

		#region Look
		/// <summary>
		/// Plays an animator state; with a fade it cross-fades into it.
		/// </summary>
		public void PlayAnimation(string name, float fade = 0f, float normalizedTime = float.NegativeInfinity, int layer = -1)
		{
			var animator = GetComponentInChildren<Animator>();
			if (animator == null)
				return;
			if (fade > 0f)
				animator.CrossFade(name, fade, layer, normalizedTime);
			else
				animator.Play(name, layer, normalizedTime);
		}

		/// <summary>
		/// Replaces the model under this object by the pool's object of that name.
		/// </summary>
		public void InitModel(string name)
		{
			if (string.IsNullOrEmpty(name) || name == m_modelName)
				return;
			if (m_model != null)
				Pool.Despawn(m_model);
			m_modelName = name;
			m_model = Pool.Instantiate(name);
			if (m_model != null)
			{
				m_model.transform.SetParent(transform);
				m_model.transform.localPosition = Vector3.zero;
				m_model.transform.localRotation = Quaternion.identity;
			}
			OnModelChanged();
		}

		public string GetModelName()
		{
			return m_modelName;
		}

		public virtual void OnModelChanged()
		{
		}

		/// <summary>
		/// Tints the object; after a positive duration the tint goes back to white, and a negative
		/// one keeps it.
		/// </summary>
		public void SetColor(Color c, float duration)
		{
			m_color = c;
			if (m_colorRestore != null)
				StopCoroutine(m_colorRestore);
			m_colorRestore = null;
			foreach (var r in GetComponentsInChildren<Renderer>())
				r.material.color = c;
			if (duration > 0f && gameObject.activeInHierarchy)
				m_colorRestore = StartCoroutine(RestoreColor(duration));
		}

		IEnumerator RestoreColor(float duration)
		{
			yield return new WaitForSeconds(duration);
			SetColor(Color.white, 0f);
		}

		public Color GetColor()
		{
			return m_color;
		}

		/// <summary>
		/// Puts the named effect under this object at the offset; a positive lifetime despawns it
		/// after that time.
		/// </summary>
		public GameObject AttachEffect(string name, float lifetime, Vector3 offset)
		{
			var effect = Pool.Instantiate(name);
			if (effect == null)
				return null;
			effect.transform.SetParent(transform);
			effect.transform.localPosition = offset;
			if (lifetime > 0f)
				Pool.Despawn(effect, lifetime);
			else
				m_effects[name] = effect;
			return effect;
		}

		public GameObject SetEffect(string name, float lifetime)
		{
			return AttachEffect(name, lifetime, Vector3.zero);
		}

		public void ClearEffect()
		{
			foreach (var e in m_effects.Values)
				Pool.Despawn(e);
			m_effects.Clear();
		}
		#endregion
	}
}
