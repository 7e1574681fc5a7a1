// Stand-in for the Unity engine (UnityEngine.Transform): hierarchy, Find("a/b") (lazy on placeholders), local and world position/rotation/scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
		internal Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
		internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent || m_Destroyed)
			{
				return;
			}
			for (Transform t = p; t != null; t = t.m_Parent)
			{
				if (t == this)
				{
					return;
				}
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			SetParentRaw(p);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = m_Parent != null ? m_Parent.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool now = gameObject.activeInHierarchy;
			if (was != now)
			{
				EngineHost.HierarchyActiveChanged(gameObject, now);
			}
		}

		internal void SetParentRaw(Transform p)
		{
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = p;
			if (p != null)
			{
				p.m_Children.Add(this);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null)
				{
					t = t.m_Parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		// On a placeholder, asking for a child past the end makes blank children (lazy scene); otherwise Unity's error.
		public Transform GetChild(int index)
		{
			if (index >= m_Children.Count && gameObject.IsPlaceholder && index >= 0)
			{
				while (m_Children.Count <= index)
				{
					EngineHost.MakePlaceholderChild(gameObject, "child" + m_Children.Count, gameObject.m_PlaceholderDepth, false);
				}
			}
			if (index < 0 || index >= m_Children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return m_Children[index];
		}

		// Path look-up among children ("a/b"), inactive ones included. A placeholder makes the missing part of the path.
		public Transform Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Transform cur = this;
			foreach (string seg in name.Split('/'))
			{
				if (seg.Length == 0)
				{
					continue;
				}
				Transform next = null;
				if (seg == "..")
				{
					next = cur.m_Parent;
				}
				else
				{
					foreach (Transform c in cur.m_Children)
					{
						if (c.gameObject.name == seg && !c.m_Destroyed)
						{
							next = c;
							break;
						}
					}
				}
				if (next == null)
				{
					if (!cur.gameObject.IsPlaceholder || cur.m_Destroyed || seg == "..")
					{
						return null;
					}
					next = EngineHost.MakePlaceholderChild(cur.gameObject, seg, cur.gameObject.m_PlaceholderDepth, false).transform;
				}
				cur = next;
			}
			return cur;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
			{
				if (t == p)
				{
					return true;
				}
			}
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform c in m_Children.ToArray())
			{
				c.parent = null;
			}
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 lossyScale
		{
			get
			{
				if (m_Parent == null)
				{
					return m_LocalScale;
				}
				Vector3 ps = m_Parent.lossyScale;
				// The per-axis product ignores rotation, whereas Unity's lossyScale also folds in
				// the parents' rotation.
				return new Vector3(ps.x * m_LocalScale.x, ps.y * m_LocalScale.y, ps.z * m_LocalScale.z);
			}
		}

		public Vector3 position
		{
			get
			{
				if (m_Parent == null)
				{
					return m_LocalPosition;
				}
				Vector3 ps = m_Parent.lossyScale;
				Vector3 scaled = new Vector3(ps.x * m_LocalPosition.x, ps.y * m_LocalPosition.y, ps.z * m_LocalPosition.z);
				return m_Parent.position + m_Parent.rotation * scaled;
			}
			set
			{
				if (m_Parent == null)
				{
					m_LocalPosition = value;
					return;
				}
				Vector3 v = Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
				Vector3 ps = m_Parent.lossyScale;
				m_LocalPosition = new Vector3(Div(v.x, ps.x), Div(v.y, ps.y), Div(v.z, ps.z));
			}
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * new Vector3(1f, 0f, 0f); }
			set { rotation = FromTo(new Vector3(1f, 0f, 0f), value); }
		}

		public Vector3 up
		{
			get { return rotation * new Vector3(0f, 1f, 0f); }
			set { rotation = FromTo(new Vector3(0f, 1f, 0f), value); }
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.World ? translation : TransformDirection(translation));
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z), Space.Self);
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			ApplyRotation(Quaternion.Euler(eulers), relativeTo);
		}

		public void Rotate(float x, float y, float z)
		{
			Rotate(new Vector3(x, y, z), Space.Self);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			Rotate(axis, angle, Space.Self);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			ApplyRotation(Quaternion.AngleAxis(angle, axis), relativeTo);
		}

		private void ApplyRotation(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self)
			{
				m_LocalRotation = m_LocalRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f)
			{
				rotation = Quaternion.LookRotation(d, new Vector3(0f, 1f, 0f));
			}
		}

		public void LookAt(Transform target)
		{
			if (target != null)
			{
				LookAt(target.position);
			}
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			return position + rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
		}

		private static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		private static Quaternion FromTo(Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized;
			Vector3 b = to.normalized;
			float dot = a.x * b.x + a.y * b.y + a.z * b.z;
			Vector3 axis = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
			if (axis.sqrMagnitude < 1e-12f)
			{
				return dot > 0f ? Quaternion.identity : Quaternion.AngleAxis(180f, Math.Abs(a.x) < 0.9f ? new Vector3(1f, 0f, 0f) : new Vector3(0f, 1f, 0f));
			}
			float angle = (float)(Math.Acos(Math.Max(-1f, Math.Min(1f, dot))) * 180.0 / Math.PI);
			return Quaternion.AngleAxis(angle, axis);
		}
	}
}
