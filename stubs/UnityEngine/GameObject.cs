// Stand-in for the Unity engine (UnityEngine.GameObject): components, active state, Find, SendMessage; placeholders of the lazy scene add an asked component on demand.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		internal bool m_Asset;
		internal int m_PlaceholderDepth;
		private string m_Tag = "Untagged";

		// True for objects of the lazy scene: scene objects, look-up placeholders, prefab placeholders and their copies.
		// Look-ups on them that find nothing make what was asked for.
		public bool IsPlaceholder { get; set; }

		public int layer { get; set; }

		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value ?? "Untagged"; }
		}

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false, null)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false, null)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool asset, Transform parent)
		{
			this.name = name;
			m_Asset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (parent != null)
			{
				m_Transform.m_Parent = parent;
				parent.m_Children.Add(m_Transform);
			}
			if (!asset)
			{
				EngineHost.Register(this);
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_Asset || m_Destroyed || !m_ActiveSelf)
				{
					return false;
				}
				Transform p = m_Transform.m_Parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
			{
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now)
			{
				EngineHost.HierarchyActiveChanged(this, now);
			}
		}

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		private readonly HashSet<Type> m_Adding = new HashSet<Type>();

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add " + componentType);
				return null;
			}
			// Required types are added first; a type already being added here (two components requiring each other) is not added twice.
			m_Adding.Add(componentType);
			try
			{
				foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				{
					foreach (Type rt in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					{
						if (rt != null && FindComponent(rt) == null && !rt.IsAbstract && !m_Adding.Contains(rt))
						{
							AddComponent(rt);
						}
					}
				}
			}
			finally
			{
				m_Adding.Remove(componentType);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			// A component the game's code adds while it runs starts with empty fields, as in Unity; scene and prefab
			// components get the scene's placeholders.
			if (IsPlaceholder && (m_Asset || s_SceneAdds > 0))
			{
				EngineHost.FillPlaceholderFields(c);
			}
			EngineHost.ComponentAdded(c);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		// On a placeholder a missing concrete component type is added (lazy scene).
		private static int s_SceneAdds;

		// A component the scene has (the host's scene table, a lazy look-up).
		internal Component AddSceneComponent(Type type)
		{
			s_SceneAdds++;
			try
			{
				return AddComponent(type);
			}
			finally
			{
				s_SceneAdds--;
			}
		}

		private Component FindOrAddLazy(Type type)
		{
			Component c = FindComponent(type);
			if (c == null && IsPlaceholder && !m_Destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
			{
				// A scene object's collider is a box (as EZ GUI controls have); Unity cannot add a bare Collider.
				c = AddSceneComponent(type == typeof(Collider) ? typeof(BoxCollider) : type);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			object c = FindOrAddLazy(typeof(T));
			return c == null ? default(T) : (T)c;
		}

		public Component GetComponent(Type type)
		{
			return FindOrAddLazy(type);
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && c.GetType().Name == type)
				{
					return c;
				}
			}
			Type t = EngineHost.FindType(type);
			return t != null ? FindOrAddLazy(t) : null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && c is T)
				{
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			object found = FindInChildren(typeof(T), includeInactive);
			if (found == null)
			{
				found = FindOrAddLazy(typeof(T));
			}
			return found == null ? default(T) : (T)found;
		}

		private Component FindInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && !m_Asset)
			{
				return null;
			}
			if (!includeInactive && !m_ActiveSelf)
			{
				return null;
			}
			Component c = FindComponent(type);
			if (c != null)
			{
				return c;
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				c = child.gameObject.FindInChildren(type, includeInactive);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		private void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !m_ActiveSelf)
			{
				return;
			}
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && c is T)
				{
					list.Add((T)(object)c);
				}
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				child.gameObject.CollectInChildren(list, includeInactive);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				Component c = t.gameObject.FindComponent(typeof(T));
				if (c != null)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (c is MonoBehaviour && !c.m_Destroyed)
				{
					received |= EngineHost.Send(c, methodName, value, value != null);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				child.gameObject.BroadcastMessage(methodName, value);
			}
		}

		// Finds an active object by name or path ("a/b"). In a loaded scene a name that no object has gets a placeholder.
		public static GameObject Find(string name)
		{
			return EngineHost.FindGameObject(name);
		}
	}
}
