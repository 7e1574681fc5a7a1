// Stand-in for the Unity engine's uGUI (UnityEngine.UI Selectable/Button/InputField/Toggle/Text): components that keep their state, nothing is drawn.
using System;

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
