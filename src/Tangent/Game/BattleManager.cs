using System.Collections.Generic;
using UnityEngine;

namespace Tangent.Game
{
	/// <summary>
	/// Makes the in-game objects from the pool, keeps those it manages by team, and tells the
	/// listeners of their creation, HP, death and removal. The game's battle manager derives from it.
	/// </summary>
	public abstract class BattleManager : Actor
	{
		public static BattleManager Instance;

		protected TeamManager m_teamManager = new TeamManager();

		List<InGameObject> m_objects = new List<InGameObject>();
		bool m_battling = false;

		System.Action<Actor> m_onCreation;
		System.Action<Actor> m_onDestroy;
		System.Action<Actor, float> m_onHPUpdate;
		System.Action<Actor> m_onDeath;

		protected virtual void Awake()
		{
			Instance = this;
			InitActions();
			OnInitializationBattle();
		}

		protected virtual void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}

		#region Battle
		public void StartBattle()
		{
			m_battling = true;
			OnBattleStart();
		}

		public void FinishBattle()
		{
			m_battling = false;
			OnBattleFinish();
		}

		public void ReviveBattle()
		{
			m_battling = true;
			OnBattleRevive();
		}

		public bool IsBattling()
		{
			return m_battling;
		}

		protected override void Update()
		{
			base.Update();
			if (m_battling)
				OnBattleUpdate();
		}

		protected virtual void OnInitializationBattle() { }
		protected virtual void OnBattleStart() { }
		protected virtual void OnBattleFinish() { }
		protected virtual void OnBattleRevive() { }
		protected virtual void OnBattleUpdate() { }
		#endregion

		#region Objects
		public virtual InGameObject.Parameter GetParameter(string name, int level)
		{
			return new InGameObject.Parameter();
		}

		public InGameObject New(string name, int team, InGameObject.Parameter param)
		{
			return New(name, 0, team, param);
		}

		/// <summary>
		/// Takes the named object from the pool, initializes it, and manages it.
		/// </summary>
		public InGameObject New(string name, int id, int team, InGameObject.Parameter param)
		{
			var go = Pool.Instantiate(name);
			var obj = go == null ? null : go.GetComponent<InGameObject>();
			if (obj == null)
			{
				CLog.LogError("Invalid in-game object: " + name);
				return null;
			}
			obj.Initialize(id, team, param);
			if (!m_objects.Contains(obj))
				m_objects.Add(obj);
			if (m_onCreation != null)
				m_onCreation(obj);
			return obj;
		}

		/// <summary>
		/// Takes the named object from the pool and initializes it, without managing it.
		/// </summary>
		public InGameObject UnmanagedNew(string name)
		{
			var go = Pool.Instantiate(name);
			var obj = go == null ? null : go.GetComponent<InGameObject>();
			if (obj != null)
				obj.Initialize(0, (int)InGameObject.TEAM.Enemy, GetParameter(name, 1));
			return obj;
		}

		public void Delete(InGameObject obj)
		{
			if (obj != null)
				obj.DeleteMe();
		}

		/// <summary>
		/// Called by an object as it goes back to the pool.
		/// </summary>
		public void Remove(InGameObject obj)
		{
			if (m_objects.Remove(obj) && m_onDestroy != null)
				m_onDestroy(obj);
		}

		public List<InGameObject> GetAllInGameObjectList()
		{
			m_objects.RemoveAll(o => o == null);
			return m_objects;
		}

		/// <summary>
		/// The living managed objects of the other teams.
		/// </summary>
		public List<InGameObject> GetHostileObjects(InGameObject obj)
		{
			var list = new List<InGameObject>();
			for (int i = 0; i < m_objects.Count; ++i)
			{
				var o = m_objects[i];
				if (o != null && o != obj && !o.IsDead() && !o.IsDeleting() && (obj == null || o.GetTeam() != obj.GetTeam()))
					list.Add(o);
			}
			return list;
		}

		/// <summary>
		/// The position of the hostile object nearest to the runner, or the runner's own when there
		/// is none.
		/// </summary>
		public Vector3 GetDistanceEnemyNearestToRunner(InGameObject runner)
		{
			var pos = runner.GetPosition();
			var nearest = pos;
			float min = float.MaxValue;
			foreach (var o in GetHostileObjects(runner))
			{
				float d = Vector3.SqrMagnitude(o.GetPosition() - pos);
				if (d < min)
				{
					min = d;
					nearest = o.GetPosition();
				}
			}
			return nearest;
		}
		#endregion

		#region Callbacks
		public void SetObjectCallback(System.Action<Actor> onCreation, System.Action<Actor> onDestroy, System.Action<Actor, float> onHPUpdate, System.Action<Actor> onDeath)
		{
			m_onCreation = onCreation;
			m_onDestroy = onDestroy;
			m_onHPUpdate = onHPUpdate;
			m_onDeath = onDeath;
		}

		public void NotifyHPUpdate(InGameObject obj, float amount)
		{
			if (m_onHPUpdate != null && m_objects.Contains(obj))
				m_onHPUpdate(obj, amount);
		}

		public void NotifyDeath(InGameObject obj)
		{
			if (m_onDeath != null && m_objects.Contains(obj))
				m_onDeath(obj);
		}
		#endregion
	}
}
