// Stand-in for the Unity engine (UnityEngine.ScriptableObject): data assets; CreateInstance sends Awake and OnEnable.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = Create(type);
			Awaken(so);
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		internal static ScriptableObject Create(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}

		internal static void Awaken(ScriptableObject so)
		{
			EngineHost.Send(so, "Awake", null, false);
			EngineHost.Send(so, "OnEnable", null, false);
		}
	}

	public class GUISkin : ScriptableObject
	{
	}
}
