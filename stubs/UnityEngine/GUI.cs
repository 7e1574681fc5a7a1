// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine.GUI/GUILayout/GUILayoutOption): nothing is drawn; labels are recorded in EngineHost.GuiLabels and a button is true once after EngineHost.TapGuiButton(label).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		internal static readonly List<string> s_PendingTaps = new List<string>();

		internal static bool Draw(string label, bool button)
		{
			string text = label ?? "";
			EngineHost.GuiLabels.Add(text);
			if (!button)
			{
				return false;
			}
			int i = s_PendingTaps.IndexOf(text.Trim());
			if (i < 0)
			{
				return false;
			}
			s_PendingTaps.RemoveAt(i);
			return true;
		}

		public static bool Button(Rect position, string text)
		{
			return Draw(text, true);
		}

		public static void Label(Rect position, string text)
		{
			Draw(text, false);
		}
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Draw(text, true);
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Draw(text, false);
		}
	}
}
