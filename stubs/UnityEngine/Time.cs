// Stand-in for the Unity engine (UnityEngine.Time): the game clock, advanced by EngineHost.RunFrame in fixed steps.
using System;

namespace UnityEngine
{
	public class Time
	{
		internal static double s_Time;
		internal static double s_Real;
		private static float s_DeltaTime;
		private static float s_Unscaled;
		private static float s_TimeScale = 1f;
		private static int s_FrameCount;

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_Unscaled; } }
		public static float realtimeSinceStartup { get { return (float)s_Real; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = Math.Max(0f, value); }
		}

		internal static void Advance(float step)
		{
			s_FrameCount++;
			s_Unscaled = step;
			s_DeltaTime = step * s_TimeScale;
			s_Time += s_DeltaTime;
			// Unlike Unity's wall clock, real time advances only by steps.
			s_Real += step;
		}

		internal static void ResetClock()
		{
			s_Time = 0;
			s_Real = 0;
			s_DeltaTime = 0f;
			s_Unscaled = 0f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
		}
	}
}
