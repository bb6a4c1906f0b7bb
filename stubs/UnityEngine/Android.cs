// Stands in for the Unity engine: calls into the Android device; permission checks answer granted, other calls are recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A Java object on the device. Every call is recorded in Calls ("class.method(args)"). A
	/// permission check answers granted; static fields read as objects exist; other calls answer
	/// the default value (null for an object).
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<string> Calls = new List<string>();

		protected readonly string m_className;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_className = className;
			Record("<init>", args);
		}

		void Record(string method, object[] args)
		{
			Calls.Add(m_className + "." + method + "(" + string.Join(", ", args ?? new object[0]) + ")");
		}

		static T Answer<T>(string method)
		{
			if (method.IndexOf("permission", StringComparison.OrdinalIgnoreCase) >= 0 && typeof(T) == typeof(bool))
				return (T)(object)true;
			return default(T);
		}

		public void Call(string methodName, params object[] args) { Record(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(methodName); }
		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(methodName); }
		public T Get<T>(string fieldName) { Record(fieldName, null); return default(T); }

		public T GetStatic<T>(string fieldName)
		{
			Record(fieldName, null);
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(m_className + "." + fieldName);
			return default(T);
		}

		public void Dispose()
		{
		}

		public override string ToString()
		{
			return m_className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public enum FullScreenMovieControlMode
	{
		Hidden,
	}

	public enum FullScreenMovieScalingMode
	{
		Fill,
	}

	/// <summary>
	/// The handheld device: a movie "plays" by being recorded in PlayedMovies.
	/// </summary>
	public static class Handheld
	{
		public static readonly List<string> PlayedMovies = new List<string>();

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			PlayedMovies.Add(path);
			return true;
		}
	}
}
