// Stands in for the Unity engine: a script component, with coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A script. Its messages (Awake, Start, Update, ...) are found by name, private ones too, and
	/// called by EngineLoop.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_onEnabled;
		[NonSerialized] internal bool m_started;

		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (m_destroyed || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine, null, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			Coroutine co = StartCoroutine(routine);
			if (co != null)
				co.m_methodName = methodName;
			return co;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineLoop.StopCoroutines(this, co => co.m_routine == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineLoop.StopCoroutines(this, co => co == routine);
		}

		public void StopCoroutine(string methodName)
		{
			EngineLoop.StopCoroutines(this, co => co.m_methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this, co => true);
		}
		#endregion

		#region Invoke
		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, -1f);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvoke(this, methodName);
		}
		#endregion
	}
}
