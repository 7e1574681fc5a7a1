using UnityEngine;

/// <summary>
/// MenuTemplate class. You need to add the logic specific to this MenuScreen as per requirement...
/// </summary>
public class MenuTemplate : MenuBaseScreen, IMenuScreen
{
    #region Monobehaviour Functions
    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Calls into the base lifecycle so screens copied from this template keep the shared
        // MenuBaseScreen setup.
        base.Awake();
    }
    
    /// <summary>
    /// Use this for initialization
    /// </summary>
    private void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    private void Update()
    {
        base.Update();
    }
    #endregion


    #region Delegates

    #endregion

    #region Public Functions
    /// <summary>
    /// Gets all the handler specific to this menu screen
    /// </summary>
    public void GetAllHandler()
    {

    }

    /// <summary>
    /// Shows the screen.
    /// </summary>
    /// <param name="immidiate">If set to <c>true</c> immidiate.</param>
    public void ShowScreen(bool immidiate = false)
    {
        
    }

    /// <summary>
    /// Hides the screen.
    /// </summary>
    /// <param name="immidiate">If set to <c>true</c> immidiate.</param>
    public bool HideScreen(bool immidiate = false)
    {
        // Returning true reports that hiding finished; a copied screen that needs to refuse or
        // delay hiding must change this.
        return true;
    }

    /// <summary>
    /// Updates the screen.
    /// </summary>
    public void UpdateScreen()
    {

    }

    /// <summary>
    /// Backs the screen name. returns the name of screen to which this screen has to go to, on pressing back key on android.
    /// </summary>
    /// <returns>The screen name.</returns>
    public string BackScreenName()
    {
        // An empty name means the back key has no target screen to go to from here.
        return string.Empty;
    }
    #endregion
}
