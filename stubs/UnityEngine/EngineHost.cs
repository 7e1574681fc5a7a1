// Stand-in for the Unity player loop (UnityEngine.EngineHost, no Unity counterpart): the host's handle on the engine stand-in — settings, scene loading, the frame loop, input feeding, and the lazy-scene rules.
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		// ---- settings (set by the host) ----
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string WwwFolder;
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
		/// <summary>
		/// RunFrame passes this same step to Time.Advance on every frame, while Unity's frame time
		/// follows the real time between frames.
		/// </summary>
		public static float FrameStep = 1f / 30f;
		public static Action<string> SceneBuilder;
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string AppVersion = "1.0";
		// Build order of the scenes (the int of OnLevelWasLoaded); unknown names are appended.
		public static List<string> SceneNames = new List<string>();
		// What an untyped Resources.Load(path) of a missing file gives (GameObject, Texture2D, AudioClip...).
		public static Func<string, Type> GuessAssetType = DefaultGuessAssetType;
		// Length of a blank placeholder AnimationClip by clip name; null = AnimationClip.DefaultLength.
		public static Func<string, float> PlaceholderClipLength;
		public const int MaxPlaceholderDepth = 4;
		// True for a root object's name that belongs to another scene than the loaded one: a look-up of it finds nothing.
		public static Func<string, bool> IsForeignRoot;

		// ---- results (read by the host and tests) ----
		public static bool QuitRequested;
		public static string LastOpenedUrl;
		public static List<string> GuiLabels = new List<string>();
		// Exceptions thrown by game code inside engine calls (Awake, Update, coroutines, Invoke...): logged, then kept here.
		public static List<Exception> LoggedExceptions = new List<Exception>();
		public static bool SceneLoaded { get { return s_SceneLoaded; } }
		public static bool InFrame { get { return s_InFrame; } }

		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<Component> s_Deferred = new List<Component>();
		private static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		private static bool s_Building;

		// The host puts the components of its scene table's roots.
		public static Component AddSceneComponent(GameObject go, Type type)
		{
			return go.AddSceneComponent(type);
		}

		private static long s_AwakeCount;
		private static bool s_SceneLoaded;
		private static bool s_InFrame;
		private static string s_PendingLoad;
		private static string s_PendingAsyncLoad;
		private static AsyncOperation s_PendingAsyncOp;
		private static int s_PendingAsyncFrame;

		// ---- host API ----
		public static IEnumerable<GameObject> AllGameObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed)
				{
					yield return go;
				}
			}
		}

		public static void LoadScene(string name)
		{
			s_PendingLoad = null;
			DoLoadScene(name);
		}

		public static void PressKey(KeyCode key)
		{
			Input.s_Pending.Add(key);
		}

		public static void TapGuiButton(string label)
		{
			GUI.s_PendingTaps.Add(label.Trim());
		}

		public static void SendApplicationPause(bool paused)
		{
			foreach (Component c in LiveComponents(false))
			{
				Send(c, "OnApplicationPause", paused, true);
			}
		}

		public static void RunFrame()
		{
			s_InFrame = true;
			try
			{
				s_Objects.RemoveAll(g => g.m_Destroyed);
				Time.Advance(FrameStep);
				Input.BeginFrame();
				if (s_PendingAsyncLoad != null && Time.frameCount > s_PendingAsyncFrame)
				{
					string n = s_PendingAsyncLoad;
					AsyncOperation op = s_PendingAsyncOp;
					s_PendingAsyncLoad = null;
					s_PendingAsyncOp = null;
					DoLoadScene(n);
					op.m_Done = true;
				}
				RunStarts();
				// The frame loop never sends FixedUpdate, which Unity calls at its fixed physics
				// steps.
				foreach (Component c in LiveComponents(true))
				{
					if (c.m_Started && IsLive(c))
					{
						Send(c, "Update", null, false);
					}
				}
				RunInvokes();
				RunCoroutines(false);
				foreach (GameObject go in s_Objects.ToArray())
				{
					foreach (Component c in go.m_Components.ToArray())
					{
						Animation a = c as Animation;
						if (a != null && IsLive(a))
						{
							a.Advance(Time.deltaTime);
						}
					}
				}
				foreach (Component c in LiveComponents(true))
				{
					if (c.m_Started && IsLive(c))
					{
						Send(c, "LateUpdate", null, false);
					}
				}
				// Rendering: the scripts on each live camera get OnPostRender once per frame.
				foreach (GameObject go in s_Objects.ToArray())
				{
					if (!go.m_Components.Any(c => c is Camera && IsLive(c)))
					{
						continue;
					}
					foreach (Component c in go.m_Components.ToArray())
					{
						if (c is MonoBehaviour && IsLive(c))
						{
							Send(c, "OnPostRender", null, false);
						}
					}
				}
				GuiLabels.Clear();
				// OnGUI goes out once per frame here. Unity calls it at least twice a frame
				// (layout and repaint) and again for each input event.
				foreach (Component c in LiveComponents(true))
				{
					if (IsLive(c))
					{
						Send(c, "OnGUI", null, false);
					}
				}
				RunCoroutines(true);
				// Due destroys run only here, after LateUpdate, OnPostRender and OnGUI have
				// already reached those objects. Unity carries out a destroy after the current
				// Update loop and before rendering.
				ProcessDestroys();
				if (s_PendingLoad != null)
				{
					string n = s_PendingLoad;
					s_PendingLoad = null;
					DoLoadScene(n);
				}
				PlayerPrefs.Flush();
			}
			finally
			{
				Input.EndFrame();
				s_InFrame = false;
			}
		}

		// Start runs for every script live when the frame began, also one that an earlier Start of the same
		// frame deactivated. The host runs them before it takes input, as no input is handled before them.
		public static void RunStarts()
		{
			foreach (Component c in LiveComponents(true).OrderBy(c => c.m_AwakeOrder))
			{
				if (!c.m_Started && !c.m_Destroyed)
				{
					c.m_Started = true;
					Send(c, "Start", null, false);
				}
			}
		}

		// An object kept across scene loads (DontDestroyOnLoad).
		public static bool IsPersistent(GameObject go)
		{
			return go.m_DontDestroy;
		}

		// Drops every object and all engine state (time, input, coroutines, caches); PlayerPrefs are saved and reloaded.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
				}
			}
			s_Objects.Clear();
			s_Deferred.Clear();
			s_PendingSingletonFields.Clear();
			s_PendingDestroy.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Building = false;
			s_SceneLoaded = false;
			s_PendingLoad = null;
			s_PendingAsyncLoad = null;
			s_PendingAsyncOp = null;
			QuitRequested = false;
			LastOpenedUrl = null;
			GuiLabels.Clear();
			GUI.s_PendingTaps.Clear();
			LoggedExceptions.Clear();
			Input.s_Pending.Clear();
			Input.EndFrame();
			Time.ResetClock();
			Application.s_LoadedLevelName = "";
			Application.s_LoadedLevel = -1;
			Resources.ClearCache();
			PlayerPrefs.Reload();
		}

		// ---- scenes ----
		internal static void RequestLoad(string name)
		{
			s_PendingLoad = name;
		}

		internal static AsyncOperation RequestLoadAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			s_PendingAsyncLoad = name;
			s_PendingAsyncOp = op;
			s_PendingAsyncFrame = Time.frameCount;
			return op;
		}

		private static void DoLoadScene(string name)
		{
			ProcessDestroys();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy)
				{
					DestroyNow(go);
				}
			}
			s_Objects.RemoveAll(g => g.m_Destroyed);
			int index = SceneNames.IndexOf(name);
			if (index < 0)
			{
				SceneNames.Add(name);
				index = SceneNames.Count - 1;
			}
			Application.s_LoadedLevelName = name;
			Application.s_LoadedLevel = index;
			s_SceneLoaded = true;
			s_Building = true;
			try
			{
				if (SceneBuilder != null)
				{
					SceneBuilder(name);
				}
			}
			finally
			{
				s_Building = false;
			}
			ResolvePendingSingletonFields();
			List<Component> deferred = new List<Component>(s_Deferred);
			s_Deferred.Clear();
			foreach (Component c in deferred)
			{
				if (!c.m_Destroyed && c.gameObject.activeInHierarchy)
				{
					Awaken(c);
				}
			}
			foreach (Component c in LiveComponents(false))
			{
				Send(c, "OnLevelWasLoaded", index, true);
			}
		}

		// ---- object registry and lifecycle ----
		internal static void Register(GameObject go)
		{
			if (s_Building)
			{
				go.IsPlaceholder = true;
			}
			s_Objects.Add(go);
		}

		private static bool IsLive(Component c)
		{
			Behaviour b = c as Behaviour;
			return !c.m_Destroyed && c.m_Awoken && (b == null || b.m_Enabled) && c.m_GameObject.activeInHierarchy;
		}

		// Awoken MonoBehaviours of active objects (onlyEnabled: enabled ones), in creation order.
		private static List<Component> LiveComponents(bool onlyEnabled)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.m_Components)
				{
					if (c is MonoBehaviour && c.m_Awoken && !c.m_Destroyed && (!onlyEnabled || ((Behaviour)c).m_Enabled))
					{
						list.Add(c);
					}
				}
			}
			return list;
		}

		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.gameObject;
			if (go.m_Asset)
			{
				return;
			}
			if (s_Building)
			{
				s_Deferred.Add(c);
			}
			else if (go.activeInHierarchy)
			{
				Awaken(c);
			}
		}

		internal static void Awaken(Component c)
		{
			if (c.m_Awoken || c.m_Destroyed)
			{
				return;
			}
			c.m_Awoken = true;
			if (c is MonoBehaviour)
			{
				Send(c, "Awake", null, false);
			}
			// Start runs in the order that Awake finished: what a component's Awake set up starts before it.
			c.m_AwakeOrder = ++s_AwakeCount;
			Behaviour b = c as Behaviour;
			if (b != null && b.m_Enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy)
			{
				SendEnable(b);
			}
		}

		internal static void AwakenTree(GameObject root)
		{
			if (root.m_Asset)
			{
				return;
			}
			if (s_Building)
			{
				foreach (Component c in root.GetComponentsInChildren<Component>(true))
				{
					s_Deferred.Add(c);
				}
			}
			else if (root.activeInHierarchy)
			{
				HierarchyActiveChanged(root, true);
			}
		}

		internal static void SendEnable(Behaviour b)
		{
			if (b.m_EnableSent)
			{
				return;
			}
			b.m_EnableSent = true;
			if (b is Animation)
			{
				((Animation)b).OnEngineEnable();
			}
			else if (b is MonoBehaviour)
			{
				Send(b, "OnEnable", null, false);
			}
		}

		internal static void SendDisable(Behaviour b)
		{
			if (!b.m_EnableSent)
			{
				return;
			}
			b.m_EnableSent = false;
			if (b is MonoBehaviour)
			{
				Send(b, "OnDisable", null, false);
			}
		}

		// The object's active-in-hierarchy state changed: Awake/OnEnable or OnDisable down the affected subtree.
		internal static void HierarchyActiveChanged(GameObject go, bool now)
		{
			if (s_Building && now)
			{
				return;
			}
			List<GameObject> affected = new List<GameObject>();
			CollectActiveSubtree(go, affected, true);
			foreach (GameObject g in affected)
			{
				if (g.m_Destroyed || g.activeInHierarchy != now)
				{
					continue;
				}
				foreach (Component c in g.m_Components.ToArray())
				{
					if (c.m_Destroyed)
					{
						continue;
					}
					if (now)
					{
						if (!c.m_Awoken)
						{
							Awaken(c);
						}
						else if (c is Behaviour && ((Behaviour)c).m_Enabled)
						{
							SendEnable((Behaviour)c);
						}
					}
					else
					{
						if (c is Behaviour)
						{
							SendDisable((Behaviour)c);
						}
						if (c is MonoBehaviour)
						{
							StopCoroutines((MonoBehaviour)c, null, null, null);
						}
					}
				}
			}
		}

		private static void CollectActiveSubtree(GameObject go, List<GameObject> list, bool root)
		{
			if (!root && !go.m_ActiveSelf)
			{
				return;
			}
			list.Add(go);
			foreach (Transform t in go.transform.m_Children.ToArray())
			{
				CollectActiveSubtree(t.gameObject, list, false);
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
		}

		private static void ProcessDestroys()
		{
			List<KeyValuePair<Object, double>> due = s_PendingDestroy.FindAll(p => p.Value <= Time.s_Time + 1e-6);
			s_PendingDestroy.RemoveAll(p => p.Value <= Time.s_Time + 1e-6);
			foreach (KeyValuePair<Object, double> p in due)
			{
				if (!p.Key.m_Destroyed)
				{
					DestroyNow(p.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy)
				{
					HierarchyActiveChanged(go, false);
				}
				DestroyTree(go);
				go.transform.SetParentRaw(null);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted.");
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Behaviour)
				{
					SendDisable((Behaviour)c);
				}
				if (c.m_Awoken && c is MonoBehaviour)
				{
					Send(c, "OnDestroy", null, false);
					StopCoroutines((MonoBehaviour)c, null, null, null);
				}
				c.m_Destroyed = true;
				if (c.m_GameObject != null)
				{
					c.m_GameObject.m_Components.Remove(c);
				}
				return;
			}
			obj.m_Destroyed = true;
		}

		private static void DestroyTree(GameObject go)
		{
			if (go.m_Destroyed)
			{
				return;
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Awoken && c is MonoBehaviour && !c.m_Destroyed)
				{
					Send(c, "OnDestroy", null, false);
					StopCoroutines((MonoBehaviour)c, null, null, null);
				}
			}
			foreach (Transform t in go.transform.m_Children.ToArray())
			{
				DestroyTree(t.gameObject);
			}
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
			}
			go.m_Destroyed = true;
		}

		// ---- messages ----
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// Methods of that name declared on the most derived type that declares any (private, protected, `new` ones included).
		private static MethodInfo[] FindMethods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				s_Methods[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found))
			{
				return found;
			}
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
			{
				List<MethodInfo> list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						list.Add(m);
					}
				}
				if (list.Count > 0)
				{
					found = list.ToArray();
					break;
				}
			}
			byName[name] = found;
			return found;
		}

		private static MethodInfo PickMethod(MethodInfo[] candidates, object arg, bool hasArg)
		{
			MethodInfo none = null;
			MethodInfo one = null;
			foreach (MethodInfo m in candidates)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					none = none ?? m;
				}
				else if (one == null || (arg != null && ps[0].ParameterType.IsInstanceOfType(arg)))
				{
					one = m;
				}
			}
			if (hasArg)
			{
				return one ?? none;
			}
			return none ?? one;
		}

		private static object[] MakeArgs(MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0)
			{
				return null;
			}
			Type pt = ps[0].ParameterType;
			if (arg == null || pt.IsInstanceOfType(arg))
			{
				return new object[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			try
			{
				return new object[] { Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture) };
			}
			catch (Exception)
			{
				return new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
			}
		}

		// Calls the message on the target (a MonoBehaviour or any engine object); a returned IEnumerator runs as a coroutine.
		// False when the target has no such method.
		internal static bool Send(object target, string name, object arg, bool hasArg)
		{
			MethodInfo m = PickMethod(FindMethods(target.GetType(), name), arg, hasArg);
			if (m == null)
			{
				return false;
			}
			object r = Call(target, m, MakeArgs(m, arg));
			IEnumerator routine = r as IEnumerator;
			if (routine != null && target is MonoBehaviour)
			{
				StartCoroutine((MonoBehaviour)target, routine, null);
			}
			return true;
		}

		internal static bool SendWithArg(object target, string name, Func<Type, object> argForType)
		{
			MethodInfo[] ms = FindMethods(target.GetType(), name);
			if (ms.Length == 0)
			{
				return false;
			}
			MethodInfo m = ms[0];
			ParameterInfo[] ps = m.GetParameters();
			object r = Call(target, m, ps.Length == 0 ? null : new object[] { argForType(ps[0].ParameterType) });
			IEnumerator routine = r as IEnumerator;
			if (routine != null && target is MonoBehaviour)
			{
				StartCoroutine((MonoBehaviour)target, routine, null);
			}
			return true;
		}

		private static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void ReportException(Exception e)
		{
			LoggedExceptions.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		internal static IEnumerator CallForRoutine(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = PickMethod(FindMethods(mb.GetType(), name), arg, arg != null);
			if (m == null)
			{
				return null;
			}
			return Call(mb, m, MakeArgs(m, arg)) as IEnumerator;
		}

		// ---- look-ups and the lazy scene ----
		internal static GameObject FindGameObject(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			bool rootOnly = path.StartsWith("/");
			string[] segs = path.Trim('/').Split('/');
			bool exists = false;
			GameObject first = null;
			foreach (GameObject g in s_Objects.ToArray())
			{
				if (g.m_Destroyed || g.name != segs[0] || (rootOnly && g.transform.m_Parent != null))
				{
					continue;
				}
				if (first == null || (first.transform.m_Parent != null && g.transform.m_Parent == null))
				{
					first = g;
				}
				Transform t = g.transform;
				for (int i = 1; i < segs.Length && t != null; i++)
				{
					Transform next = null;
					foreach (Transform c in t.m_Children)
					{
						if (c.gameObject.name == segs[i] && !c.m_Destroyed)
						{
							next = c;
							break;
						}
					}
					t = next;
				}
				if (t != null)
				{
					exists = true;
					if (t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
			}
			if (exists || !s_SceneLoaded || (first == null && IsForeignRoot != null && IsForeignRoot(segs[0])))
			{
				return null;
			}
			// Unity's GameObject.Find returns null when nothing matches. Here, once a scene is
			// loaded, an unmatched path that is not a foreign root is built from placeholder
			// objects: a root is reused or made, and each missing child below it is added.
			GameObject cur = first;
			if (cur == null)
			{
				cur = new GameObject(segs[0], false, null);
				cur.IsPlaceholder = true;
			}
			for (int i = 1; i < segs.Length; i++)
			{
				Transform next = null;
				foreach (Transform c in cur.transform.m_Children)
				{
					if (c.gameObject.name == segs[i] && !c.m_Destroyed)
					{
						next = c;
						break;
					}
				}
				cur = next != null ? next.gameObject : MakePlaceholderChild(cur, segs[i], cur.m_PlaceholderDepth, false);
			}
			return cur.activeInHierarchy ? cur : null;
		}

		internal static GameObject MakePlaceholderChild(GameObject parent, string name, int depth, bool reuse)
		{
			if (reuse)
			{
				foreach (Transform c in parent.transform.m_Children)
				{
					if (c.gameObject.name == name && !c.m_Destroyed)
					{
						return c.gameObject;
					}
				}
			}
			GameObject g = new GameObject(name, parent.m_Asset, parent.transform);
			g.IsPlaceholder = true;
			g.m_PlaceholderDepth = depth;
			g.layer = parent.layer;
			return g;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		// While a scene is built, fields of singleton types wait until the whole scene exists (the live one is then used).
		private static readonly List<KeyValuePair<Component, FieldInfo>> s_PendingSingletonFields = new List<KeyValuePair<Component, FieldInfo>>();

		private static void ResolvePendingSingletonFields()
		{
			List<KeyValuePair<Component, FieldInfo>> pending = new List<KeyValuePair<Component, FieldInfo>>(s_PendingSingletonFields);
			s_PendingSingletonFields.Clear();
			foreach (KeyValuePair<Component, FieldInfo> p in pending)
			{
				if (!p.Key.m_Destroyed && p.Value.GetValue(p.Key) == null)
				{
					p.Value.SetValue(p.Key, MakeFieldPlaceholder(p.Key.gameObject, p.Value.Name, p.Value.FieldType, p.Key.gameObject.m_PlaceholderDepth));
				}
			}
		}

		private static readonly Dictionary<Type, bool> s_Singletons = new Dictionary<Type, bool>();

		// A type with a static field or property of its own type (an `Instance`): a scene reference to it is the live one.
		private static bool IsSingletonType(Type t)
		{
			bool r;
			if (!s_Singletons.TryGetValue(t, out r))
			{
				const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
				foreach (FieldInfo f in t.GetFields(all))
				{
					r |= f.FieldType == t;
				}
				foreach (PropertyInfo p in t.GetProperties(all))
				{
					r |= p.PropertyType == t;
				}
				s_Singletons[t] = r;
			}
			return r;
		}

		// A component put on a placeholder gets placeholders in its null serialized fields of component, GameObject and
		// asset types (the scene would have set them); arrays and lists become empty. The game's own fields only.
		internal static void FillPlaceholderFields(Component c)
		{
			GameObject go = c.gameObject;
			int depth = go.m_PlaceholderDepth;
			if (depth >= MaxPlaceholderDepth)
			{
				return;
			}
			Assembly engine = typeof(Object).Assembly;
			for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f) || f.GetValue(c) != null || IsSetByCode(f))
					{
						continue;
					}
					if (s_Building && typeof(Component).IsAssignableFrom(f.FieldType) && IsSingletonType(f.FieldType))
					{
						s_PendingSingletonFields.Add(new KeyValuePair<Component, FieldInfo>(c, f));
						continue;
					}
					object v = MakeFieldPlaceholder(go, f.Name, f.FieldType, depth);
					if (v != null)
					{
						f.SetValue(c, v);
					}
				}
			}
		}

		private static HashSet<FieldInfo> s_FieldsSetByCode;

		// A field (of a game script, Transform or GameObject type) that the game's code assigns while it runs (outside its
		// own set-up in its Awake and Start) holds a run-time reference (a fighter, the camera's targets): the scene leaves it empty.
		private static bool IsSetByCode(FieldInfo f)
		{
			bool gameScript = typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == f.DeclaringType.Assembly;
			if (!gameScript && f.FieldType != typeof(Transform) && f.FieldType != typeof(GameObject))
			{
				return false;
			}
			if (s_FieldsSetByCode == null)
			{
				s_FieldsSetByCode = new HashSet<FieldInfo>();
				Assembly game = f.DeclaringType.Assembly;
				foreach (Type t in game.GetTypes())
				{
					foreach (MethodBase m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						CollectStoredFields(m, s_FieldsSetByCode, m.Name == "Awake" || m.Name == "Start");
					}
				}
			}
			return s_FieldsSetByCode.Contains(f);
		}

		// The fields a method body stores to (stfld), read from its IL.
		// In a set-up method (Awake, Start) only the stores to other types' fields count (InitGame wiring the camera's targets).
		private static void CollectStoredFields(MethodBase m, HashSet<FieldInfo> found, bool setUp)
		{
			MethodBody body;
			try
			{
				body = m.GetMethodBody();
			}
			catch (Exception)
			{
				return;
			}
			byte[] il = body == null ? null : body.GetILAsByteArray();
			if (il == null)
			{
				return;
			}
			for (int i = 0; i < il.Length; i++)
			{
				int op = il[i];
				if (op == 0xFE)
				{
					i += 1 + TwoByteOperandSize(il[i + 1]);
					continue;
				}
				if (op == 0x7D && i + 4 < il.Length)
				{
					try
					{
						FieldInfo field = m.Module.ResolveField(BitConverter.ToInt32(il, i + 1), m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null, null);
						if (!setUp || !field.DeclaringType.IsAssignableFrom(m.DeclaringType))
						{
							found.Add(field);
						}
					}
					catch (Exception)
					{
					}
				}
				if (op == 0x45)
				{
					i += 4 + 4 * BitConverter.ToInt32(il, i + 1);
					continue;
				}
				i += OneByteOperandSize(op);
			}
		}

		private static int OneByteOperandSize(int op)
		{
			if (op == 0x20 || op == 0x22 || (op >= 0x28 && op <= 0x29) || (op >= 0x38 && op <= 0x44) || (op >= 0x6F && op <= 0x75) || op == 0x79 || (op >= 0x7B && op <= 0x81) || op == 0x8C || op == 0x8D || op == 0x8F || (op >= 0xA3 && op <= 0xA5) || op == 0xC2 || op == 0xC6 || op == 0xD0 || op == 0xDD || op == 0x27)
			{
				return 4;
			}
			if (op == 0x21 || op == 0x23)
			{
				return 8;
			}
			if ((op >= 0x0E && op <= 0x13) || op == 0x1F || (op >= 0x2B && op <= 0x37) || op == 0xDE)
			{
				return 1;
			}
			return 0;
		}

		private static int TwoByteOperandSize(int op)
		{
			if (op == 0x06 || op == 0x07 || op == 0x15 || op == 0x16 || op == 0x1C)
			{
				return 4;
			}
			if ((op >= 0x09 && op <= 0x0E) || op == 0x12 || op == 0x19)
			{
				return op == 0x12 || op == 0x19 ? 1 : 2;
			}
			return 0;
		}

		private static object MakeFieldPlaceholder(GameObject go, string name, Type ft, int depth)
		{
			if (ft == typeof(GameObject))
			{
				return MakePlaceholderChild(go, name, depth + 1, true);
			}
			if (ft == typeof(Transform))
			{
				return MakePlaceholderChild(go, name, depth + 1, true).transform;
			}
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if (ft.IsAbstract)
				{
					return null;
				}
				if (IsSingletonType(ft))
				{
					Object live = Object.FindObjectOfType(ft);
					if (live != null)
					{
						return live;
					}
				}
				return MakePlaceholderChild(go, name, depth + 1, true).GetComponent(ft);
			}
			if (typeof(Object).IsAssignableFrom(ft))
			{
				if (ft == typeof(TextAsset) || ft.IsAbstract)
				{
					return null;
				}
				Object asset = typeof(ScriptableObject).IsAssignableFrom(ft) ? ScriptableObject.CreateInstance(ft) : Resources.MakeBlank(ft, name);
				if (asset != null)
				{
					asset.name = name;
				}
				return asset;
			}
			if (ft.IsArray && ft.GetArrayRank() == 1 && typeof(Object).IsAssignableFrom(ft.GetElementType()))
			{
				return Array.CreateInstance(ft.GetElementType(), 0);
			}
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
			{
				return Activator.CreateInstance(ft);
			}
			// A serializable class is never null in a scene; an array of them holds the one entry the inspector shows.
			if (ft.IsArray && ft.GetArrayRank() == 1 && IsSerializableClass(ft.GetElementType()))
			{
				Array entries = Array.CreateInstance(ft.GetElementType(), 1);
				entries.SetValue(Activator.CreateInstance(ft.GetElementType()), 0);
				return entries;
			}
			if (IsSerializableClass(ft))
			{
				return Activator.CreateInstance(ft);
			}
			return null;
		}

		private static bool IsSerializableClass(Type t)
		{
			return t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && t.GetConstructor(Type.EmptyTypes) != null && !t.IsGenericType;
		}

		private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found))
			{
				return found;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && (t.Name == name || t.FullName == name) && (found == null || typeof(Object).IsAssignableFrom(t)))
					{
						found = t;
					}
				}
			}
			s_Types[name] = found;
			return found;
		}

		private static Type DefaultGuessAssetType(string path)
		{
			string p = path.ToLowerInvariant();
			if (p.StartsWith("data/") || p.EndsWith("_ta"))
			{
				return null;
			}
			if (p.EndsWith("_mat"))
			{
				return typeof(Material);
			}
			if (p.StartsWith("music/") || p.StartsWith("sfx/") || p.Contains("/sfx/") || p.Contains("sound"))
			{
				return typeof(AudioClip);
			}
			if (p.Contains("container") || p.EndsWith("_button") || p.Contains("prefab") && !p.Contains("robot_card/") && !p.Contains("robot_logo/") && !p.Contains("myrobotscollectionitems/") && !p.EndsWith("_alpha"))
			{
				return typeof(GameObject);
			}
			if (p.EndsWith("_alpha") || p.Contains("robot_card/") || p.Contains("robot_logo/") || p.Contains("boss/") || p.Contains("event_reward/")
				|| p.Contains("events_images/") || p.Contains("thumb") || p.Contains("myrobotscollectionitems/") || p.Contains("support_cards/")
				|| p.Contains("texture") || p.Contains("image") || p.Contains("icon"))
			{
				return typeof(Texture2D);
			}
			if (p.Contains("animation/") || p.Contains("@"))
			{
				return typeof(AnimationClip);
			}
			return typeof(GameObject);
		}
	}
}
