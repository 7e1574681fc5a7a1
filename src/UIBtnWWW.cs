using UnityEngine;

/// <summary>
/// Button that opens URL after delay seconds when whenToInvoke occurs.
/// </summary>
[AddComponentMenu("EZ GUI/Controls/Weblink Button")]
public class UIBtnWWW : UIButton
{
    public string URL;

    /// <summary>
    /// Override and other standard UIButton method overrides.
    /// </summary>
    /// <param name="ptr">A POINTER_INFO reference.</param>
    public override void OnInput(ref POINTER_INFO ptr)
    {
        if (deleted)
            return;
		
		// Base handling runs even for disabled or hidden controls; only opening the link is gated.
		base.OnInput(ref ptr);
		
		if (!m_controlIsEnabled || IsHidden())
			return;
		
        // DoURL is called by name through Invoke, so renaming it stops the link from opening
        // without a compile error.
        if (ptr.evt == whenToInvoke)
            Invoke("DoURL", delay);
    }

    protected void DoURL()
    {
        // When the device reports no network, the press does nothing and is not retried.
        if (Application.internetReachability != NetworkReachability.NotReachable)
            Application.OpenURL(URL);
    }

    /// <summary>
    /// Method for copying the components of another UIBtnWWW.
    /// </summary>
    /// <param name="s">The SpriteRoot reference to be copied.</param>
    public override void Copy(SpriteRoot s)
    {
        Copy(s, ControlCopyFlags.All);
    }
    /// <summary>
    /// Method for copying the components of another UIBtnWWW, given a supplied ControlCopyFlags value.
    /// </summary>
    /// <param name="s">The SpriteRoot reference to be copied.</param>
    /// <param name="flags">A ControlCopyFlags value that determines what should be copied.</param>
    public override void Copy(SpriteRoot s, ControlCopyFlags flags)
    {
        base.Copy(s, flags);

        // Base copy always runs. URL is copied only from another UIBtnWWW and only when flags
        // include Settings.
        if (!(s is UIBtnWWW))
            return;
        UIBtnWWW b = (UIBtnWWW)s;
		// copy settings
		if ((flags & ControlCopyFlags.Settings) == ControlCopyFlags.Settings)
        	URL = b.URL;
    }

    /// <summary>
    /// Static creation method for UIBtnWWW components.
    /// </summary>
    /// <returns>Returns a new UIBtnWWW instance.</returns>
    public static UIBtnWWW Create(string name, Vector3 pos)
    {
        return (UIBtnWWW)new GameObject(name) { transform = { position = pos } }.AddComponent(typeof(UIBtnWWW));
    }
    public static UIBtnWWW Create(string name, Vector3 pos, Quaternion rotation)
    {
        return (UIBtnWWW)new GameObject(name) { transform = { position = pos, rotation = rotation } }.AddComponent(typeof(UIBtnWWW));
    }
}
