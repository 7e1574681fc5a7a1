/*
 * Decides whether the app counts as a valid install by asking an Android plugin for the package
 * installer name and accepting only the Google Play Store installer; an inspector flag can skip
 * the check. The static Instance points at the component that ran Awake last.
 */
using UnityEngine;

public class CustomInstallerIdentifier : MonoBehaviour
{
    /// <summary>
    /// Use this to skip the valid player check, for dev build only
    /// </summary>
    public bool m_SkipValidPlayerCheck;

    private static CustomInstallerIdentifier m_instance;

	void Awake ()
    {
        m_instance = this;
	}
	
	// Use this for initialization
	void Start()
    {
    }

    void Update()
    {
    }

    public static CustomInstallerIdentifier Instance
    {
        get{ return m_instance; }
    }
    
    
    #region Get the store name from which the application is downloaded
    /// <summary>
    /// Returns true when the skip flag is set or when the installer name is exactly
    /// com.android.vending; a null, empty or any other name returns false.
    /// </summary>
    public bool CheckIfValidUser()
    {
        if (m_SkipValidPlayerCheck)
            return true;
        
        string gotstoreName = string.Empty;

        // The using blocks release each JNI reference; this path needs an Android player with the
        // plugin class present.
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject unityActivity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject testpluginObj = new AndroidJavaObject("com.testplugin.testpluginproject.MainActivity", unityActivity))
                {
                    gotstoreName = testpluginObj.Call<string>("GetPackageInstallerName");
                }
            }
        }
         
         if(!string.IsNullOrEmpty(gotstoreName))
         {
            if(gotstoreName.Equals("com.android.vending"))
            {
                return true;
            }
            else
            {
                return false;
            }
         }
         else
            return false;
    }
    #endregion
}
