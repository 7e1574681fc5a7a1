// Stand-in for the Unity engine (UnityEngine.YieldInstruction/WaitForSeconds/WaitForEndOfFrame/Coroutine): coroutines and Invoke, stepped by the EngineHost frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Name;
		internal bool m_Done;
		internal int m_ResumeFrame;
		internal double m_ResumeTime;
		internal bool m_EndOfFrame;
		internal Coroutine m_WaitFor;
		internal AsyncOperation m_WaitOp;
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
	}

	public static partial class EngineHost
	{
		private sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public double Time;
			public float Repeat;
			public bool Cancelled;
		}

		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

		// Unity refuses to start a coroutine on an inactive object (the call returns null).
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null)
			{
				return null;
			}
			if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_Name = name;
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		private static void Step(Coroutine co)
		{
			if (co.m_Done)
			{
				return;
			}
			bool moved;
			try
			{
				moved = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				ReportException(e);
				moved = false;
			}
			if (co.m_Done)
			{
				return;
			}
			if (!moved)
			{
				co.m_Done = true;
				s_Coroutines.Remove(co);
				foreach (Coroutine w in co.m_Waiters.ToArray())
				{
					if (!w.m_Done && w.m_WaitFor == co && !w.m_Owner.m_Destroyed && w.m_Owner.gameObject.activeInHierarchy)
					{
						Step(w);
					}
				}
				return;
			}
			object y = co.m_Routine.Current;
			co.m_ResumeFrame = Time.frameCount + 1;
			co.m_ResumeTime = 0;
			co.m_EndOfFrame = false;
			co.m_WaitFor = null;
			co.m_WaitOp = null;
			if (y is WaitForSeconds)
			{
				co.m_ResumeTime = Time.s_Time + ((WaitForSeconds)y).m_Seconds - 1e-5;
			}
			else if (y is WaitForEndOfFrame)
			{
				co.m_EndOfFrame = true;
				co.m_ResumeFrame = s_InFrame ? Time.frameCount : Time.frameCount + 1;
			}
			else if (y is AsyncOperation)
			{
				co.m_WaitOp = (AsyncOperation)y;
			}
			else if (y is Coroutine || y is IEnumerator)
			{
				Coroutine child = y as Coroutine ?? StartCoroutine(co.m_Owner, (IEnumerator)y, null);
				if (child != null && !child.m_Done)
				{
					co.m_WaitFor = child;
					child.m_Waiters.Add(co);
				}
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done)
				{
					continue;
				}
				if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy)
				{
					Kill(co);
					continue;
				}
				if (co.m_EndOfFrame != endOfFrame || Time.frameCount < co.m_ResumeFrame || Time.s_Time < co.m_ResumeTime)
				{
					continue;
				}
				if ((co.m_WaitFor != null && !co.m_WaitFor.m_Done) || (co.m_WaitOp != null && !co.m_WaitOp.isDone))
				{
					continue;
				}
				Step(co);
			}
		}

		private static void Kill(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine, Coroutine which)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Owner != owner)
				{
					continue;
				}
				if ((name != null && co.m_Name != name) || (routine != null && co.m_Routine != routine) || (which != null && co != which))
				{
					continue;
				}
				Kill(co);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			InvokeEntry e = new InvokeEntry();
			e.Owner = owner;
			e.Method = method;
			e.Time = Time.s_Time + Math.Max(0f, delay);
			e.Repeat = repeat;
			s_Invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_Invokes)
			{
				if (e.Owner == owner && (method == null || e.Method == method))
				{
					e.Cancelled = true;
				}
			}
			s_Invokes.RemoveAll(e => e.Cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(e => !e.Cancelled && e.Owner == owner && e.Method == method);
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.Cancelled)
				{
					continue;
				}
				if (e.Owner.m_Destroyed)
				{
					e.Cancelled = true;
					continue;
				}
				if (Time.s_Time + 1e-5 < e.Time)
				{
					continue;
				}
				if (e.Repeat > 0f)
				{
					e.Time += e.Repeat;
				}
				else
				{
					e.Cancelled = true;
				}
				// When no parameterless method exists, Send also takes a one-parameter method and
				// calls it with that type's default value. Unity's Invoke calls only methods
				// without parameters.
				if (!Send(e.Owner, e.Method, null, false))
				{
					Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
				}
			}
			s_Invokes.RemoveAll(e => e.Cancelled);
		}
	}
}
