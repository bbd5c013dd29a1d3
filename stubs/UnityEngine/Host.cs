// Stand-in for the Unity engine: the frame loop (Host, the part a host program drives), Time, Input,
// KeyCode and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 0.02f;
		public static readonly List<Exception> Exceptions = new List<Exception>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static int frame;
		internal static double now;
		const double Epsilon = 1e-6;

		internal class Timer
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double at;
			internal int frame;
		}

		// One frame: time, pending Starts, FixedUpdate, physics, Update, Invoke timers, coroutines,
		// scene loading.
		public static void Frame()
		{
			frame++;
			now = (double)(frame * (decimal)FrameTime);
			RunStarts();
			// FixedUpdate runs exactly once per frame here, while Unity may run it zero or several
			// times in a frame, depending on the fixed timestep.
			Each("FixedUpdate");
			foreach (GameObject go in World.objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Rigidbody body in go.components.OfType<Rigidbody>().ToArray())
						body.Step(FrameTime);
			Each("Update");
			foreach (Timer timer in timers.ToArray())
				if (frame >= timer.frame && now >= timer.at - Epsilon && timers.Remove(timer) && !timer.owner.destroyed)
					World.Call(timer.owner, timer.method);
			foreach (Coroutine routine in coroutines.ToArray())
				if (!routine.done && routine.owner.destroyed)
					routine.done = true;
				else if (!routine.done && Ready(routine))
					Step(routine);
			coroutines.RemoveAll(c => c.done);
			SceneManager.Progress();
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		public static void Seconds(float s)
		{
			double end = now + s;
			while (now < end - Epsilon)
				Frame();
		}

		// As after a restart: every object destroyed, time 0, no keys, one scene, PlayerPrefs reread.
		public static void Reset()
		{
			for (int i = 0; i < 3 && World.objects.Count > 0; i++)
				foreach (GameObject go in World.objects.Where(g => g.transform.parent == null).ToArray())
					Object.Destroy(go);
			foreach (GameObject go in World.objects)
				go.destroyed = true;
			World.objects.Clear();
			World.behaviours.Clear();
			coroutines.Clear();
			timers.Clear();
			keys.Clear();
			frame = 0;
			now = 0;
			SceneManager.Reset();
			PlayerPrefs.Reload();
			Resources.Reset();
			Exceptions.Clear();
		}

		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
				keys.Add(key);
			else
				keys.Remove(key);
		}

		static void RunStarts()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour behaviour in World.behaviours.ToArray())
					if (!behaviour.started && behaviour.awoken && behaviour.isActiveAndEnabled)
					{
						any = true;
						behaviour.started = true;
						World.Call(behaviour, "Start");
					}
			}
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour behaviour in World.behaviours.ToArray())
				if (behaviour.started && behaviour.isActiveAndEnabled)
					World.Call(behaviour, method);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine routine in coroutines)
				if (routine.owner == owner)
					routine.done = true;
		}

		static void Step(Coroutine routine)
		{
			bool more;
			try
			{
				more = routine.routine.MoveNext();
			}
			catch (Exception e)
			{
				World.Report(e);
				more = false;
			}
			if (!more || routine.done)
			{
				routine.done = true;
				return;
			}
			WaitForSeconds wait = routine.routine.Current as WaitForSeconds;
			routine.frame = frame + 1;
			routine.at = wait == null ? now : now + wait.m_Seconds;
		}

		static bool Ready(Coroutine routine)
		{
			return frame >= routine.frame && now >= routine.at - Epsilon;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
		internal double at;
		internal bool done;

		internal Coroutine() { }
	}

	public static class Time
	{
		public static float time { get { return (float)Host.now; } }
		/// <summary>
		/// Always 0.02 here, unlike Unity, where deltaTime is the measured length of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return Host.FrameTime; } }
	}

	public static class Input
	{
		/// <summary>
		/// True only for keys set through Host.SetKey, not for a real keyboard as in Unity.
		/// </summary>
		public static bool GetKey(KeyCode key) { return Host.keys.Contains(key); }
	}

	public enum KeyCode
	{
		/// <summary>
		/// Only the number keys 1 to 5 exist here, though Unity's KeyCode has many more values;
		/// these keep Unity's numbers.
		/// </summary>
		Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5
	}
}
