// Stands in for the Unity engine: Instantiate's copy of an object tree with its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject tree as Instantiate does: every object and component, and the fields
	/// the engine serializes (the game's public or [SerializeField] fields of serializable types;
	/// all fields of the stand-in's own components but [NonSerialized] ones). References to
	/// objects inside the copied tree point to their copies.
	/// </summary>
	internal static class Cloner
	{
		/// <summary>
		/// Nested objects deeper than seven levels are copied as null here, while Unity's
		/// serialization depth limit is 10.
		/// </summary>
		const int MaxDepth = 7;
		static readonly Assembly s_own = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
				return original.CloneAsset();

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(source, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
				CopyFields(pair.Key, pair.Value, map, 0);
			root.name = source.name + "(Clone)";

			if (parent != null)
			{
				Vector3 pos = source.transform.position;
				Quaternion rot = source.transform.rotation;
				root.transform.SetParentRaw(parent);
				if (worldPositionStays)
				{
					root.transform.position = pos;
					root.transform.rotation = rot;
				}
			}
			if (placement != null)
			{
				root.transform.position = placement.Item1;
				root.transform.rotation = placement.Item2;
			}
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.m_isAsset = false;
				EngineLoop.Register(t.gameObject);
			}
			EngineLoop.Activated(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name, true, null, source.transform is RectTransform);
			copy.m_activeSelf = source.m_activeSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			foreach (Component c in source.m_components)
			{
				Component d = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform))
					copy.Attach(d);
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (Transform child in source.transform.m_children)
				CopyTree(child.gameObject, map, pairs).transform.SetParentRaw(copy.transform);
			return copy;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					bool own = t.Assembly == s_own;
					if (!own && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)))
						continue;
					f.SetValue(target, Copy(f.GetValue(source), map, depth));
				}
			}
		}

		internal static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			// Nested lists and jagged arrays pass this check because the element type is tested
			// recursively, while Unity does not serialize nested collections.
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			if (t.Assembly == s_own)
				return true;
			return !t.IsAbstract && !t.IsInterface && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return value;
			object mapped;
			if (value is Object o)
				return map.TryGetValue(o, out mapped) ? mapped : o;
			// A UnityEvent is copied as a new empty event, so its persistent listeners are lost.
			// Unity copies those listeners with the clone.
			if (value is Events.UnityEventBase)
				return Activator.CreateInstance(value.GetType(), true);
			if (value.GetType().IsValueType)
				return value;
			if (depth >= MaxDepth)
				return null;
			if (value is Array array)
			{
				Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < a.Length; i++)
					a.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
				return a;
			}
			object copy = value.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(value.GetType(), true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
			if (value is IDictionary dict)
			{
				foreach (DictionaryEntry e in dict)
					((IDictionary)copy)[e.Key] = Copy(e.Value, map, depth + 1);
			}
			else if (value is IList list)
			{
				foreach (object item in list)
					((IList)copy).Add(Copy(item, map, depth + 1));
			}
			else
				CopyFields(value, copy, map, depth + 1);
			return copy;
		}
	}
}
