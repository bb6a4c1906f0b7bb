using System;
using System.Collections;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// Small helpers: popup arguments, the editor check, reading a member by name, and values kept
	/// in PlayerPrefs, plain or encoded.
	/// </summary>
	public static class UTIL
	{
		/// <summary>
		/// Key, value, key, value, ...: the arguments a popup gets.
		/// </summary>
		public static Hashtable Hash(params object[] args)
		{
			Hashtable hash = new Hashtable();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				hash[args[i]] = args[i + 1];
			}
			return hash;
		}

		public static bool IsEditor()
		{
			return Application.isEditor;
		}

		/// <summary>
		/// In the editor the game logs in with a developer account.
		/// </summary>
		public static bool IsEditorDEVLOGIN()
		{
			return IsEditor();
		}

		/// <summary>
		/// Reads the field or property of that name; value is default when there is none.
		/// </summary>
		public static void GetMemberValue<T>(object target, string memberName, out T value)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			value = default(T);
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				PropertyInfo property = type.GetProperty(memberName, flags | BindingFlags.DeclaredOnly);
				if (property != null)
				{
					value = (T)property.GetValue(target, null);
					return;
				}
				FieldInfo field = type.GetField(memberName, flags | BindingFlags.DeclaredOnly);
				if (field != null)
				{
					value = (T)field.GetValue(target);
					return;
				}
			}
		}

		#region PlayerPrefs
		public static int PreGetInt(string key, int defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void PreSetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The encoded forms keep the value as Base64 text, so the prefs file does not show it.
		/// </summary>
		public static void PreSetStringWithEncrypt(string key, string value)
		{
			PlayerPrefs.SetString(key, Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? string.Empty)));
			PlayerPrefs.Save();
		}

		public static string PreGetStringWithDecrypt(string key, string defaultValue)
		{
			if (!PlayerPrefs.HasKey(key))
				return defaultValue;
			return Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString(key)));
		}

		public static void PreSetIntWithEncrypt(string key, int value)
		{
			PreSetStringWithEncrypt(key, value.ToString());
		}

		public static int PreGetIntWithDecrypt(string key, int defaultValue)
		{
			return int.Parse(PreGetStringWithDecrypt(key, defaultValue.ToString()));
		}
		#endregion
	}
}
