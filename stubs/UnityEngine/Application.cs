// Stand-in for the Unity engine (UnityEngine.Application/AsyncOperation): scene loading through EngineHost's scene builder, Android platform facts, OpenURL and Quit recorded for the host.
using System;
using System.IO;

namespace UnityEngine
{
	public class Application
	{
		internal static string s_LoadedLevelName = "";
		internal static int s_LoadedLevel = -1;

		public static NetworkReachability internetReachability
		{
			get { return EngineHost.InternetReachability; }
		}

		public static string loadedLevelName
		{
			get { return s_LoadedLevelName; }
		}

		public static int loadedLevel
		{
			get { return s_LoadedLevel; }
		}

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.PersistentDataPath);
				return EngineHost.PersistentDataPath;
			}
		}

		public static string version
		{
			get { return EngineHost.AppVersion; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		// The load happens at the end of the current frame, as in Unity.
		public static void LoadLevel(string name)
		{
			EngineHost.RequestLoad(name);
		}

		// The load happens in the next frame; the operation is done then.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			return EngineHost.RequestLoadAsync(name);
		}

		public static void OpenURL(string url)
		{
			EngineHost.LastOpenedUrl = url;
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal int m_DoneFrame = int.MaxValue;

		public bool isDone
		{
			get { return m_Done || Time.frameCount >= m_DoneFrame; }
		}

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		public bool allowSceneActivation { get; set; } = true;
	}
}
