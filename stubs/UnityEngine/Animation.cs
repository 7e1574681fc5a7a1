// Stand-in for the Unity engine's legacy animation (UnityEngine.Animation/AnimationState/AnimationClip/AnimationEvent): no poses; states advance with the game clock, stop at their clip's length and fire the clips' events by SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1
	}

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public AnimationState animationState { get; internal set; }
	}

	public sealed class AnimationClip : Object
	{
		// Length in seconds of a blank placeholder clip (Resources.Load of an animation that is not shipped).
		public const float DefaultLength = 1f;

		private readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public float length { get; set; }
		public float frameRate { get; set; } = 30f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;

		public AnimationEvent[] events
		{
			get { return m_Events.ToArray(); }
			set
			{
				m_Events.Clear();
				if (value != null)
				{
					foreach (AnimationEvent e in value)
					{
						AddEvent(e);
					}
				}
			}
		}

		public void AddEvent(AnimationEvent evt)
		{
			int i = m_Events.Count;
			while (i > 0 && m_Events[i - 1].time > evt.time)
			{
				i--;
			}
			m_Events.Insert(i, evt);
		}

		internal List<AnimationEvent> EventList
		{
			get { return m_Events; }
		}
	}

	public sealed class AnimationState
	{
		internal Animation m_Owner;
		internal int m_Session;
		internal bool m_Fresh;
		private bool m_Enabled;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value && !m_Enabled)
				{
					m_Session++;
					m_Fresh = true;
				}
				m_Enabled = value;
			}
		}

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal WrapMode EffectiveWrap
		{
			get
			{
				WrapMode w = wrapMode != WrapMode.Default ? wrapMode : (clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_Owner.wrapMode);
				return w == WrapMode.Default ? WrapMode.Once : w;
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> m_States = new List<AnimationState>();
		private List<string> m_Queue = new List<string>();

		private AnimationClip m_Clip;

		// A placeholder's animation (a banner of the lazy scene) has a blank default clip.
		public AnimationClip clip
		{
			get
			{
				if (m_Clip == null && gameObject != null && gameObject.IsPlaceholder)
				{
					m_Clip = (AnimationClip)Resources.MakeBlank(typeof(AnimationClip), gameObject.name);
				}
				return m_Clip;
			}
			set { m_Clip = value; }
		}

		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public bool animatePhysics { get; set; }

		internal override void AfterClone(Component original)
		{
			List<AnimationState> states = m_States;
			m_States = new List<AnimationState>();
			m_Queue = new List<string>();
			foreach (AnimationState s in states)
			{
				AnimationState n = NewState(s.name, s.clip);
				n.speed = s.speed;
				n.wrapMode = s.wrapMode;
				n.layer = s.layer;
			}
		}

		// Unity plays the default clip when the component becomes enabled.
		internal void OnEngineEnable()
		{
			if (playAutomatically && m_Clip != null)
			{
				Play();
			}
		}

		private AnimationState NewState(string stateName, AnimationClip c)
		{
			AnimationState s = new AnimationState();
			s.m_Owner = this;
			s.name = stateName;
			s.clip = c;
			m_States.Add(s);
			return s;
		}

		private AnimationState Find(string stateName)
		{
			foreach (AnimationState s in m_States)
			{
				if (s.name == stateName)
				{
					return s;
				}
			}
			return null;
		}

		// A state not added, asked of a placeholder, gets a blank clip (lazy scene).
		private AnimationState FindOrLazy(string stateName)
		{
			AnimationState s = Find(stateName);
			if (s == null && stateName != null && gameObject != null && gameObject.IsPlaceholder)
			{
				s = NewState(stateName, (AnimationClip)Resources.MakeBlank(typeof(AnimationClip), stateName));
			}
			return s;
		}

		public AnimationState this[string name]
		{
			get { return FindOrLazy(name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
			{
				Debug.LogError("Animation.AddClip: clip is null (" + newName + ")");
				return;
			}
			AnimationState s = Find(newName);
			if (s != null)
			{
				s.clip = clip;
				return;
			}
			NewState(newName, clip);
		}

		public void RemoveClip(string clipName)
		{
			m_States.RemoveAll(s => s.name == clipName);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s != null ? s.clip : null;
		}

		public int GetClipCount()
		{
			return m_States.Count;
		}

		public bool isPlaying
		{
			get { return m_States.Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			AnimationState s = Find(clip.name);
			if (s == null || s.clip != clip)
			{
				s = m_States.Find(x => x.clip == clip) ?? NewState(clip.name, clip);
			}
			return Play(s.name, PlayMode.StopSameLayer);
		}

		/// <summary>
		/// The mode is ignored, because this goes to Play(), which stops only the states on the
		/// same layer. Unity's PlayMode.StopAll stops every other state.
		/// </summary>
		public bool Play(PlayMode mode)
		{
			return Play();
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		// As in Unity, a state that is already playing goes on (it is not rewound).
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = FindOrLazy(animation);
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			StopOthers(s, mode);
			if (!s.enabled)
			{
				s.time = 0f;
				s.enabled = true;
			}
			s.weight = 1f;
			return true;
		}

		private void StopOthers(AnimationState keep, PlayMode mode)
		{
			m_Queue.Clear();
			foreach (AnimationState o in m_States)
			{
				if (o != keep && (mode == PlayMode.StopAll || o.layer == keep.layer) && o.enabled)
				{
					o.enabled = false;
					o.time = 0f;
				}
			}
		}

		/// <summary>
		/// There is no fade: the state plays at once at full weight, and the other states on its
		/// layer stop at once. Unity fades them over a short default time.
		/// </summary>
		public void CrossFade(string animation)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		/// <summary>
		/// fadeLength is ignored: the switch is immediate, where Unity fades in over that many
		/// seconds while fading the others out.
		/// </summary>
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		/// <summary>
		/// fadeLength is ignored here too, and only the mode reaches Play.
		/// </summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation, mode);
		}

		/// <summary>
		/// fadeLength is ignored: the weight jumps straight to targetWeight, where Unity moves it
		/// there over fadeLength seconds.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = FindOrLazy(animation);
			if (s != null)
			{
				if (!s.enabled)
				{
					s.time = 0f;
					s.enabled = true;
				}
				s.weight = targetWeight;
			}
		}

		// PlayNow: the state restarts from time 0 at once (Unity plays a fresh copy of it); CompleteOthers: it starts
		// when nothing else plays. The state is returned.
		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			AnimationState s = FindOrLazy(animation);
			if (s == null)
			{
				return null;
			}
			if (queue == QueueMode.PlayNow || !isPlaying)
			{
				StopOthers(s, PlayMode.StopSameLayer);
				s.enabled = false;
				s.time = 0f;
				s.enabled = true;
				s.weight = 1f;
			}
			else
			{
				m_Queue.Add(animation);
			}
			return s;
		}

		public AnimationState PlayQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers);
		}

		/// <summary>
		/// fadeLength is ignored, so this acts as a plain PlayQueued with no fade.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			return PlayQueued(animation, queue);
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers);
		}

		public void Stop()
		{
			m_Queue.Clear();
			foreach (AnimationState s in m_States)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in m_States)
			{
				s.time = 0f;
			}
		}

		public void Rewind(string name)
		{
			AnimationState s = Find(name);
			if (s != null)
			{
				s.time = 0f;
			}
		}

		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return m_States.ToArray().GetEnumerator();
		}

		// One frame: playing states advance by dt * speed; events whose time is crossed fire (SendMessage to this object);
		// Once/Default states stop at the end, Loop/PingPong wrap, ClampForever holds.
		internal void Advance(float dt)
		{
			foreach (AnimationState s in m_States.ToArray())
			{
				if (!s.enabled || m_Destroyed)
				{
					continue;
				}
				float len = s.length;
				float from = s.time;
				float to = from + dt * s.speed;
				bool includeFrom = s.m_Fresh;
				s.m_Fresh = false;
				int session = s.m_Session;
				WrapMode wrap = s.EffectiveWrap;
				if (to < from)
				{
					s.time = Math.Max(0f, to);
					continue;
				}
				if (wrap == WrapMode.Loop || wrap == WrapMode.PingPong)
				{
					s.time = to;
					if (len > 0f)
					{
						FireLooped(s, from, to, len, includeFrom, session);
					}
					continue;
				}
				bool ends = to >= len;
				float clamped = Math.Min(to, len);
				s.time = wrap == WrapMode.ClampForever ? clamped : to;
				bool alreadyPast = from >= len && !includeFrom;
				if (!alreadyPast && !FireRange(s, from, clamped, includeFrom, session))
				{
					continue;
				}
				if (ends && wrap != WrapMode.ClampForever && s.m_Session == session && s.enabled)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
			if (m_Queue.Count > 0 && !isPlaying)
			{
				string next = m_Queue[0];
				m_Queue.RemoveAt(0);
				AnimationState q = Find(next);
				if (q != null)
				{
					q.time = 0f;
					q.enabled = true;
					q.weight = 1f;
				}
			}
		}

		// Event e of cycle k is at k * len + e; those crossed in (from, to] fire ([from, to] on the state's first frame).
		private bool FireLooped(AnimationState s, float from, float to, float len, bool includeFrom, int session)
		{
			for (int k = Math.Max(0, (int)Math.Floor(from / len) - 1); k * (double)len <= to; k++)
			{
				float lo = (float)(from - k * (double)len);
				float hi = (float)(to - k * (double)len);
				if (!FireRange(s, lo, hi, includeFrom, session))
				{
					return false;
				}
			}
			return true;
		}

		// Fires the events with from < time <= to (from <= time when inclusive). False when a receiver stopped or
		// restarted the state.
		private bool FireRange(AnimationState s, float from, float to, bool inclusive, int session)
		{
			if (s.clip == null)
			{
				return true;
			}
			foreach (AnimationEvent e in s.clip.EventList.ToArray())
			{
				bool hit = inclusive ? (e.time >= from && e.time <= to) : (e.time > from && e.time <= to);
				if (!hit)
				{
					continue;
				}
				e.animationState = s;
				FireEvent(e);
				if (m_Destroyed || s.m_Session != session || !s.enabled)
				{
					return false;
				}
			}
			return true;
		}

		private void FireEvent(AnimationEvent e)
		{
			if (string.IsNullOrEmpty(e.functionName))
			{
				return;
			}
			bool received = false;
			foreach (Component c in gameObject.GetComponents<MonoBehaviour>())
			{
				if (c.m_Destroyed)
				{
					continue;
				}
				received |= EngineHost.SendWithArg(c, e.functionName, t => EventArg(e, t));
			}
			if (!received)
			{
				Debug.LogWarning("AnimationEvent '" + e.functionName + "' has no receiver on " + gameObject.name);
			}
		}

		private static object EventArg(AnimationEvent e, Type t)
		{
			if (t == typeof(AnimationEvent))
			{
				return e;
			}
			if (t == typeof(int))
			{
				return e.intParameter;
			}
			if (t == typeof(float))
			{
				return e.floatParameter;
			}
			if (t == typeof(string))
			{
				return e.stringParameter;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return e.objectReferenceParameter;
			}
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}
	}
}
