using System.Collections.Generic;
using UnityEngine;

namespace Tangent.Game
{
	/// <summary>
	/// A behaviour that runs a pool of actions every frame.
	/// </summary>
	public abstract class Actor : MonoBehaviour
	{
		List<Action> m_actions = new List<Action>();
		bool m_actionsReady = false;

		/// <summary>
		/// Adds the actions that this object keeps for its whole life; runs once.
		/// </summary>
		protected virtual void SetupActionsOnce()
		{
		}

		public T AddToActionPool<T>(T action) where T : Action
		{
			m_actions.Add(action);
			action.Init(this);
			return action;
		}

		/// <summary>
		/// Puts the new action in the place of the old one, or adds it when there is none.
		/// </summary>
		public Action ReplaceAction(Action oldAction, Action newAction)
		{
			int index = oldAction == null ? -1 : m_actions.IndexOf(oldAction);
			if (index < 0)
			{
				return AddToActionPool(newAction);
			}
			m_actions[index] = newAction;
			newAction.Init(this);
			return newAction;
		}

		public void RemoveAction(Action action)
		{
			m_actions.Remove(action);
		}

		public T GetAction<T>() where T : Action
		{
			for (int i = 0; i < m_actions.Count; ++i)
			{
				var a = m_actions[i] as T;
				if (a != null)
					return a;
			}
			return null;
		}

		/// <summary>
		/// Sets the actions up on the first call, then (re)initializes each of them.
		/// </summary>
		protected void InitActions()
		{
			if (!m_actionsReady)
			{
				m_actionsReady = true;
				SetupActionsOnce();
				return;
			}
			for (int i = 0; i < m_actions.Count; ++i)
				m_actions[i].Init(this);
		}

		protected void DestroyActions()
		{
			for (int i = 0; i < m_actions.Count; ++i)
				m_actions[i].OnDestroy();
		}

		protected void UpdateActions()
		{
			bool suppressed = false;
			for (int i = 0; i < m_actions.Count; ++i)
				suppressed |= m_actions[i].IsEnabled() && m_actions[i].IsSuppressingOthers();

			// A copy, since an action may add or replace actions while it runs.
			var actions = m_actions.ToArray();
			for (int i = 0; i < actions.Length; ++i)
				actions[i].UpdateAction(suppressed && !actions[i].IsSuppressingOthers());
		}

		protected virtual void Update()
		{
			if (m_actionsReady)
				UpdateActions();
		}
	}
}
