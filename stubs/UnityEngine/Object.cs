// Stand-in for the Unity engine (UnityEngine.Object): base of engine objects; name, Unity's "destroyed equals null", Destroy, Instantiate (deep copy of a GameObject hierarchy), DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value ?? ""; }
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a);
			bool bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return m_Destroyed;
			}
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				EngineHost.ScheduleDestroy(obj, t);
			}
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyObject(Object obj, float t)
		{
			Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				EngineHost.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go != null)
			{
				// This stub marks the root of the hierarchy even when the target is a child. Unity
				// accepts only root GameObjects or components on them here.
				go.transform.root.gameObject.m_DontDestroy = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineHost.AllGameObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.m_Components)
				{
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
					{
						return c;
					}
				}
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}

		// Instantiate: a GameObject (or a component's GameObject) is copied with its children and components; references
		// into the copied hierarchy are remapped to the copies; Awake/OnEnable then run on the copy as in Unity.
		private static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Component comp = original as Component;
			GameObject go = comp != null ? comp.gameObject : original as GameObject;
			if (go == null)
			{
				// A non-GameObject is copied member by member, so its arrays, lists and other
				// references stay shared with the original. Unity's Instantiate copies serialized
				// data into new arrays and lists.
				Object copy = original.ShallowCopy();
				copy.m_Destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(go, map, pairs);
			root.name = go.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				CopyFields(p.Key, p.Value, map);
			}
			if (parent != null)
			{
				root.transform.SetParentRaw(parent);
			}
			if (place)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			EngineHost.AwakenTree(root);
			return comp != null ? map[comp] : root;
		}

		private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, false, null);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.IsPlaceholder = src.IsPlaceholder;
			dst.m_PlaceholderDepth = src.m_PlaceholderDepth;
			map[src] = dst;
			Transform st = src.transform;
			Transform dt = dst.transform;
			map[st] = dt;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = dst;
				dst.m_Components.Add(nc);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in st.m_Children)
			{
				GameObject cc = CloneTree(child.gameObject, map, pairs);
				cc.transform.m_Parent = dt;
				dt.m_Children.Add(cc.transform);
			}
			return dst;
		}

		// Engine stand-in types copy all their state; the game's scripts copy their serialized fields (public or
		// [SerializeField]), as Unity's Instantiate does. Arrays and lists are copied.
		private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Assembly engine = typeof(Object).Assembly;
			if (src is Behaviour)
			{
				((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
			}
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
			{
				bool all = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (!all && !EngineHost.IsSerialized(f)))
					{
						continue;
					}
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
			dst.AfterClone(src);
		}

		private static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null)
			{
				return null;
			}
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array na = (Array)a.Clone();
				for (int i = 0; i < na.Length; i++)
				{
					object e = na.GetValue(i);
					if (e is Object)
					{
						na.SetValue(CopyValue(e, map), i);
					}
				}
				return na;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList nl = (IList)Activator.CreateInstance(vt);
				foreach (object e in src)
				{
					nl.Add(CopyValue(e, map));
				}
				return nl;
			}
			// Any other value, including an instance of a plain serializable class, is returned as
			// it is, so the copy shares it with the original. Unity's Instantiate gives the copy
			// its own instance.
			return v;
		}
	}
}
