using UnityEngine;

/// <summary>
/// Moment button included for backward compatibility with older versions of EZ_GUI.
/// However, it is considered deprecated. The button controls will continuously generate
/// actions as long as the button is pressed or the pointer remains over the button if whenToInvoke
/// is set to PointerEvents.Over, bypassing the "GUI blocking invocations when the pointer is over a
/// higher 2D layer control" logic that is used by mouse down / over actions.
/// For momentary hold-down and repeat actions, it is now recommended to use the normal EZ_GUI 
/// UIButton combined with the 'repeat' setting.
/// </summary>
[AddComponentMenu("EZ GUI/Controls/Action Button")]
public class UIActionBtn : UIButton
{
	/// <summary>
	/// Optimized input processing.
	/// </summary>
	/// <param name="ptr">A POINTER_INFO reference.</param>
	override public void OnInput(ref POINTER_INFO ptr)
	{
		// Input is ignored completely once the control is deleted.
		if (deleted) 
			return;
		// Disabled or hidden controls leave the raycast mode untouched and get only the base
		// handling.
		if (!m_controlIsEnabled || IsHidden())
			base.OnInput(ref ptr);
		else
		{
			// optimized raycast scans only if this control is enabled, visible and will generate an invocation
			if (repeat) 
				UIManager.instance.RayActive = (controlState == CONTROL_STATE.ACTIVE) ? 
					UIManager.RAY_ACTIVE_STATE.Continuous : UIManager.RAY_ACTIVE_STATE.None;
			else if (ptr.evt == whenToInvoke)
				UIManager.instance.RayActive = UIManager.RAY_ACTIVE_STATE.Momentary;
			base.OnInput(ref ptr);
		}
	}

    /// <summary>
    /// Static creation method for UIActionBtn components.
    /// </summary>
    /// <returns>Returns a new UIActionBtn instance.</returns>
    public static UIActionBtn Create(string name, Vector3 pos)
    {
        // Creates a GameObject at pos and adds the button to it. The cast relies on AddComponent
        // returning the added component.
        return (UIActionBtn)new GameObject(name) { transform = { position = pos } }.AddComponent(typeof(UIActionBtn));
    }
    public static UIActionBtn Create(string name, Vector3 pos, Quaternion rotation)
    {
        return (UIActionBtn)new GameObject(name) { transform = { position = pos, rotation = rotation } }.AddComponent(typeof(UIActionBtn));
    }
}
