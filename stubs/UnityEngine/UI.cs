// Stand-in for the Unity engine's uGUI (UnityEngine.UI Selectable/Button/InputField/Toggle/Text, UnityEngine.Events.UnityEvent): components that keep their state, nothing is drawn; a Button's onClick holds the listeners the scene wires to it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_Listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in m_Listeners.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	public class Selectable : UnityEngine.EventSystems.UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public UnityEngine.Events.UnityEvent onClick { get; } = new UnityEngine.Events.UnityEvent();
	}

	public class InputField : Selectable
	{
		private string m_Text = string.Empty;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	public class Graphic : UnityEngine.EventSystems.UIBehaviour
	{
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; }
	}
}
