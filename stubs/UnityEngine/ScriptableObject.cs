// Stands in for the Unity engine: data objects that live outside the scene.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.name = type.Name;
			return o;
		}
	}
}
