// Stands in for the Unity engine: the scene's objects and the frame loop that the host and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Runs the frame loop with a fixed step of 1/30 s: Start before an object's first Update,
	/// Update, coroutines, LateUpdate, Invokes, end-of-frame coroutines, then the frame's Destroys.
	/// Awake and OnEnable run when an object becomes active.
	/// </summary>
	public static class EngineLoop
	{
		internal const float FrameSeconds = 1f / 30f;

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> s_later = new List<Action>();

		/// <summary>
		/// Exceptions thrown by scripts during messages, coroutines and invokes (logged, and kept
		/// here for the host and the tests).
		/// </summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		class Invocation
		{
			internal MonoBehaviour m_target;
			internal string m_method;
			internal float m_time;
			internal float m_repeat;
		}

		#region Driving
		/// <summary>
		/// Runs one frame.
		/// </summary>
		public static void Step()
		{
			Time.Advance(FrameSeconds);
			RunLater();
			Physics.Step();

			MonoBehaviour[] snapshot = s_behaviours.ToArray();
			foreach (MonoBehaviour mb in snapshot)
			{
				if (!mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed)
				{
					mb.m_started = true;
					Messages.Send(mb, "Start", null);
				}
			}
			Call(snapshot, "Update");
			ResumeCoroutines(false);
			Call(snapshot, "LateUpdate");
			RunInvokes();
			ResumeCoroutines(true);
			RunDestroys();
			SceneManagement.SceneManager.EndFrame();
			Input.EndFrame();
		}

		/// <summary>
		/// Runs frames for the given simulated time.
		/// </summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameSeconds));
			for (int i = 0; i < frames; i++)
				Step();
		}

		/// <summary>
		/// Runs frames until done() is true or maxSeconds of simulated time have passed; answers
		/// whether done() came true.
		/// </summary>
		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			int frames = Mathf.RoundToInt(maxSeconds / FrameSeconds);
			for (int i = 0; i < frames; i++)
			{
				if (done())
					return true;
				Step();
			}
			return done();
		}

		/// <summary>
		/// Destroys every object and clears the engine's static state.
		/// </summary>
		public static void Reset()
		{
			for (int pass = 0; pass < 4 && s_objects.Count > 0; pass++) // objects made by OnDestroy go too
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					try
					{
						go.DestroyNow();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			Exceptions.Clear();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			SceneManagement.SceneManager.Reset();
			Physics.Reset();
			Purchasing.UnityPurchasing.Reset();
			AndroidJavaObject.Calls.Clear();
			Handheld.PlayedMovies.Clear();
			s_later.Clear();
		}

		static void Call(MonoBehaviour[] snapshot, string message)
		{
			foreach (MonoBehaviour mb in snapshot)
				if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
					Messages.Send(mb, message, null);
		}

		/// <summary>
		/// A device or service answers on the next frame.
		/// </summary>
		internal static void Later(Action callback)
		{
			s_later.Add(callback);
		}

		static void RunLater()
		{
			Action[] due = s_later.ToArray();
			s_later.Clear();
			foreach (Action a in due)
			{
				try
				{
					a();
				}
				catch (Exception e)
				{
					Report(e, null);
				}
			}
		}

		internal static void Report(Exception e, Object context)
		{
			Exceptions.Add(e);
			Debug.LogException(e, context);
		}
		#endregion

		#region Objects
		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		internal static void Unregister(GameObject go)
		{
			s_objects.Remove(go);
		}

		internal static IEnumerable<GameObject> Objects()
		{
			return s_objects.ToArray();
		}

		internal static IEnumerable<Object> FindAll(Type type, bool activeOnly)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_destroyed || (activeOnly && !go.activeInHierarchy))
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go.m_components.ToArray())
					if (type.IsInstanceOfType(c))
						yield return c;
			}
		}

		/// <summary>
		/// Destroys the objects not kept by DontDestroyOnLoad (a scene change).
		/// </summary>
		internal static void UnloadScene()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroyOnLoad)
					go.DestroyNow();
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (!(obj is GameObject) && !(obj is Component))
			{
				obj.m_destroyed = true;
				return;
			}
			s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in s_destroys.ToArray())
			{
				if (d.Value > Time.time)
					continue;
				s_destroys.Remove(d);
				if (!d.Key.m_destroyed)
					d.Key.DestroyNow();
			}
		}
		#endregion

		#region Activation
		/// <summary>
		/// A component was added to an active object: Awake, then OnEnable.
		/// </summary>
		internal static void Awaken(Component c)
		{
			if (c.m_awoken)
				return;
			c.m_awoken = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
				return;
			s_behaviours.Add(mb);
			Messages.Send(mb, "Awake", null);
			if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
				Enable(mb);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (mb.m_onEnabled)
				return;
			mb.m_onEnabled = true;
			Messages.Send(mb, "OnEnable", null);
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_onEnabled)
				return;
			mb.m_onEnabled = false;
			Messages.Send(mb, "OnDisable", null);
		}

		/// <summary>
		/// The object became active in the hierarchy: its scripts and its active children's get
		/// Awake (the first time) and OnEnable.
		/// </summary>
		internal static void Activated(GameObject go)
		{
			if (!go.activeInHierarchy || !go.InScene)
				return;
			foreach (Component c in go.m_components.ToArray())
			{
				if (!c.m_awoken)
					Awaken(c);
				else if (c is MonoBehaviour mb && mb.enabled && go.activeInHierarchy)
					Enable(mb);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				Activated(child.gameObject);
		}

		/// <summary>
		/// The object is leaving the active hierarchy: OnDisable, and its coroutines stop.
		/// </summary>
		internal static void Deactivating(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					StopCoroutines(mb, co => true);
				}
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				Deactivating(child.gameObject);
		}

		/// <summary>
		/// The component is gone: its coroutines and invokes go with it.
		/// </summary>
		internal static void Forget(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
				return;
			s_behaviours.Remove(mb);
			StopCoroutines(mb, co => true);
			CancelInvoke(mb, null);
		}

		/// <summary>
		/// Sends the app to the background (true) or back (false): OnApplicationPause.
		/// </summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed)
					Messages.Send(mb, "OnApplicationPause", paused);
		}

		internal static void ApplicationQuit()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed)
					Messages.Send(mb, "OnApplicationQuit", null);
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName, Coroutine parent)
		{
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName, m_parent = parent };
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>
		/// Runs the coroutine up to its next wait.
		/// </summary>
		static void Advance(Coroutine co)
		{
			while (!co.m_done)
			{
				object current;
				try
				{
					if (!co.m_routine.MoveNext())
					{
						Finish(co);
						return;
					}
					current = co.m_routine.Current;
				}
				catch (Exception e)
				{
					Report(e, co.m_owner);
					Finish(co);
					return;
				}
				co.m_frame = Time.frameCount;
				co.m_wait = current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					Coroutine child = StartCoroutine(co.m_owner, nested, null, co);
					if (child.m_done)
						continue;
					child.m_waiter = co;
					co.m_wait = child;
					return;
				}
				if (current is Coroutine other)
				{
					if (other.m_done)
						continue;
					other.m_waiter = co;
					return;
				}
				if (current is WaitForSeconds w)
					co.m_until = Time.time + w.m_seconds;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_done = true;
			s_coroutines.Remove(co);
			Coroutine waiter = co.m_waiter;
			if (waiter != null && !waiter.m_done && waiter.m_wait == co)
				Advance(waiter);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.m_wait;
			if (w is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (w is Coroutine other)
				return other.m_done;
			if (co.m_frame >= Time.frameCount)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= co.m_until;
			if (w is CustomYieldInstruction custom)
				return !custom.keepWaiting;
			if (w is AsyncOperation op)
				return op.isDone;
			return true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done || co.m_owner.m_destroyed)
					continue;
				bool ready;
				try
				{
					ready = Ready(co, endOfFrame);
				}
				catch (Exception e)
				{
					Report(e, co.m_owner);
					Finish(co);
					continue;
				}
				if (ready)
					Advance(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_owner != owner || co.m_done || !match(co))
					continue;
				co.m_done = true;
				s_coroutines.Remove(co);
				for (Coroutine child = FindChild(co); child != null; child = FindChild(child))
				{
					child.m_done = true;
					s_coroutines.Remove(child);
				}
			}
		}

		static Coroutine FindChild(Coroutine parent)
		{
			return s_coroutines.Find(c => c.m_parent == parent && !c.m_done);
		}
		#endregion

		#region Invoke
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			s_invokes.Add(new Invocation { m_target = target, m_method = method, m_time = Time.time + time, m_repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			s_invokes.RemoveAll(i => i.m_target == (object)target && (method == null || i.m_method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_invokes.ToArray())
			{
				if (i.m_time > Time.time || !s_invokes.Contains(i))
					continue;
				if (i.m_repeat > 0f)
					i.m_time += i.m_repeat;
				else
					s_invokes.Remove(i);
				if (i.m_target.m_destroyed)
					s_invokes.Remove(i);
				else if (!Messages.Send(i.m_target, i.m_method, null))
					Debug.LogError("Trying to Invoke method: " + i.m_target.GetType().Name + "." + i.m_method + " couldn't be called.");
			}
		}
		#endregion
	}
}
