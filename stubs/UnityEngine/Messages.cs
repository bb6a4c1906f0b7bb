// Stands in for the Unity engine: finds a script's message methods by name and calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Message lookup by name along the class chain, private methods included. An exception in a
	/// message is logged and the frame goes on, as in the engine.
	/// </summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo m;
			if (s_cache.TryGetValue((type, name), out m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (candidate.Name == name && !candidate.IsGenericMethodDefinition && candidate.GetParameters().Length <= 1)
					{
						if (m == null || candidate.GetParameters().Length == 0)
							m = candidate;
					}
				}
			}
			s_cache[(type, name)] = m;
			return m;
		}

		/// <summary>
		/// Calls the message if the script has it; a method that returns IEnumerator is started as
		/// a coroutine. Answers whether the script has it.
		/// </summary>
		internal static bool Send(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null)
				return false;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine && mb.gameObject.activeInHierarchy)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				EngineLoop.Report(e.InnerException ?? e, mb);
			}
			return true;
		}
	}
}
