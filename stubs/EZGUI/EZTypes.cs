// Replacement for the EZ GUI asset: the shared interfaces, delegates, pointer info and copy flags of the controls.
using System;
using UnityEngine;

/// <summary>What every EZ GUI control hands to its delegates.</summary>
public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	string name { get; set; }
}

/// <summary>An item of a UIScrollList.</summary>
public interface IUIListObject : IUIObject
{
}

/// <summary>A control that holds other controls (list item containers).</summary>
public interface IUIContainer : IUIObject
{
}

/// <summary>Called when a control's value changes (a click on a button).</summary>
public delegate void EZValueChangedDelegate(IUIObject obj);

/// <summary>Called with every pointer event a control receives.</summary>
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

/// <summary>One pointer event sent to a control.</summary>
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE,
		MOVE_OFF,
		RELEASE_OFF,
		DRAG
	}

	public INPUT_EVENT evt;
	public Vector3 devicePos;
	public IUIObject targetObj;
}

/// <summary>What AutoSpriteControlBase.Copy takes over from another control.</summary>
[Flags]
public enum ControlCopyFlags
{
	None = 0,
	Appearance = 1,
	Settings = 2,
	Invocation = 4,
	State = 8,
	Text = 16,
	All = Appearance | Settings | Invocation | State | Text
}
